/// <summary>
/// Callbacks that end an authentication flow in login, account creation or cancellation, each given
/// the panel.
/// </summary>
public interface IAuthenticationFlowDelgate
{
    void OnLoginCompletion(PanelControllerBehavior authenticationPanelBehavior);
    void OnCreateAccountCompletion(PanelControllerBehavior authenticationPanelBehavior);
    void OnAuthenticationCancellation(PanelControllerBehavior authenticationPanelBehavior);
}

/// <summary>
/// Shows a system message popup: Start styles the close button, SetUp shows the header in upper
/// case and the content as given, and closing plays a sound and asks the popup host to hide it.
/// </summary>
public class SystemMessagePopupBehavior : UnityEngine.MonoBehaviour
{
    public UIWidget widget;
    
    public UIButton closeButton;

    public UILabel headerLabel;
    public UILabel contentLabel;


    public void Start()
    {
        closeButton.ApplyNewButtonStyle(NewButtonStyle.DefaultButtonStyle());
    }


    public void SetUp(string header, string content)
    {
        headerLabel.text = header.ToUpper();
        contentLabel.text = content;
    }

    public void DidPressCloseButton()
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySound("confirmation");
        PopupPanelBehavior.Instance.HidePopup();
    }
}

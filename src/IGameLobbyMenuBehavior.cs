/*
 * A lobby menu that redraws itself from a supplied view model.
 */
using CymeMex;
using CymeMex.Models.DTO.v1;

public interface IGameLobbyMenuBehavior
{
    void ReloadData(IGameLobbyMenuBehaviorViewModel viewModel);
}

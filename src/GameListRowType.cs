/*
 * Lists six game list row kinds, one offline and five online.
 */
using CymeMex.Models.DTO.v1;

public enum GameListRowType
{
    Offline,
    OnlineInvited,
    OnlineLobbyCreated,
    OnlineLobbyWaiting,
    OnlineInProgressYourTurn,
    OnlineInProgressWaiting,
}

/*
 * Names three campaign level states, int-backed: Unlocked 0, Current 1, Locked 2.
 */
using CymeMex.Models.v1;

public enum CampaignLevelState : int
{
    Unlocked,
    Current,
    Locked,
}

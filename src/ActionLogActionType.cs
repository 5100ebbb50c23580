/*
 * Names nine action log entry kinds, stored as int values 0 through 8.
 */
using CymeMex.Models.v1;

public enum ActionLogActionType : int
{
    Attack,
    Card,
    Chat,
    Death,
    Tower,
    Vikings,
    Bequeath,
    Political,
    Recruit,
}

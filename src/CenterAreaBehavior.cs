/*
 * Shared base for the center-table card holders; it adds nothing itself.
 */
using CymeMex.Models.v1;

public abstract class CenterAreaBehavior : CardHolderBehavior
{
    protected CenterAreaBehavior()
    {
    }
}

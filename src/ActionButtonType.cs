/*
 * Names the three action button kinds, backed by int values 0 through 2.
 */
using CymeMex.Models.v1;

public enum ActionButtonType : int
{
    Attack,
    Tower,
    Train,
}

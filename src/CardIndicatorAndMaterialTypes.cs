/*
 * Two int-backed enums that card highlighting methods take as optional visual settings.
 */
using CymeMex.Models.v1;

public enum CardIndicatorType : int
{
    None,
    Default,
    Crown,
    Joust,
    Coronate,
}

public enum CardMaterialType : int
{
    None,
    Glow,
    Full,
    Middle,
    Left,
    Right,
}

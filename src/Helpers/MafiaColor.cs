/*
 * Thirty color values: Dark is the default zero value, and None comes last with value 29.
 */
namespace CalnoLix.WebUI.Helpers;

public enum MafiaColor
{
    Dark,
    Dark2,
    Light,
    Light2,
    TextPrimary,
    TextSecondary,
    TextAccent,
    LightGray,
    Red,
    Blue,
    Green,
    Yellow,
    Orange,
    Purple,
    Pink,
    Teal,
    Cyan,
    Indigo,
    Black,
    Lime,
    Amber,
    Brown,
    Gray,
    Slate,
    Navy,
    Olive,
    Maroon,
    Coral,
    Turquoise,
    None
}

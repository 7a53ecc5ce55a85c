namespace CalnoLix.Utils;

/// <summary>
/// Countries of tournament cities. None, WhiteSpot (a place that is not a known city) and Global
/// (online events) are placeholders, not countries.
/// </summary>
public enum Countries
{
    None = 0,
    WhiteSpot = 1,
    Global = 2,

    Ukraine = 10,
    Poland = 11,
    Germany = 12,
    Czechia = 13,
    Lithuania = 14,
    Latvia = 15,
    USA = 16,
    Canada = 17,
    Kazakhstan = 18,
    Uzbekistan = 19,
    Georgia = 20,
    Armenia = 21,
    Azerbaijan = 22,
    Israel = 23,
}

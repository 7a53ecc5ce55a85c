namespace CalnoLix.Utils;

/// <summary>
/// The regions ratings and tournament lists filter by. Unknown (0) stands for "global / no
/// region". Parts of the app name the regions differently, so most values carry several names;
/// the first of each group is the one <c>ToString()</c> gives.
/// </summary>
public enum Regions
{
    Unknown = 0,
    None = Unknown,

    Europe = 1,
    Moscow = Europe,
    CentralRussia = Europe,

    Ukraine = 2,
    Nsk = Ukraine,
    NWestRussia = Ukraine,
    Belarus = Ukraine,

    America = 3,
    USA = America,
    Ural = America,
    SouthRussia = America,
    Bsp = America,

    Asia = 4,
    Kazan = Asia,
    SiberiaAndUrals = Asia,
    Kazakhstan = Asia,

    Caucasus = 5,
    Caucasia = Caucasus,
    Mahachkala = Caucasus,
    FEastRussia = Caucasus,
    Armenia = Caucasus,
    Samara = Caucasus,

    Israel = 6,
    Spb = Israel,
    KazakhstanAndDistantAbroad = Israel,

    Online = 7,
    RostovOnDon = Online,
    KrasnoyarskKrai = Online,

    /// <summary>Every offline tournament, whatever its region (a rating filter only).</summary>
    Offline = 8,
}

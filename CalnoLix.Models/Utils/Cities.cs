namespace CalnoLix.Utils;

/// <summary>
/// Where a tournament took place. Besides real cities there are placeholder entries (unknown,
/// online, world regions) that <c>IsRealCity</c> rejects. Keep the enum at 32 names or fewer and
/// sorted by value: then <c>ToString()</c> of an aliased value is its first name.
/// </summary>
public enum Cities
{
    None = 0,
    Unknown = None,
    Default = None,

    Online = 1,
    Global = 2,
    Region = 3,
    OnlineWorld = 4,
    AmericaWorld = 5,
    EhuropeWorld = 6,
    AsiaWorld = 7,
    CaucasusWorld = 8,
    IsraelWorld = 9,
    Europe = 10,
    Asia = 11,

    Kyiv = 100,
    Kharkiv = 101,
    Odesa = 102,
    Dnipro = 103,
    Lviv = 104,

    Warsaw = 200,
    Berlin = 201,
    Prague = 202,
    Vilnius = 203,
    Riga = 204,

    NewYork = 300,
    Toronto = 301,

    Almaty = 400,
    Tashkent = 401,

    Tbilisi = 500,
    Yerevan = 501,
    Baku = 502,

    TelAviv = 600,
}

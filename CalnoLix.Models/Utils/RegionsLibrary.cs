/*
 * Resolves a city's rating region from a fixed lookup table. Any city not in the table falls
 * through to Unknown (0), which the rating filters read as global.
 */
namespace CalnoLix.Utils;

public static class RegionsLibrary
{
    /// <summary>
    /// Several cities share one region, and because Regions members alias each other the stored
    /// values are plain numbers. Regions.Ukraine is 2, the same value as Nsk or Belarus, so a
    /// comparison against any of those names matches.
    /// </summary>
    private static readonly Dictionary<Cities, Regions> CityRegions = new()
    {
        [Cities.Online] = Regions.Online,
        [Cities.OnlineWorld] = Regions.Online,
        [Cities.AmericaWorld] = Regions.America,
        [Cities.EhuropeWorld] = Regions.Europe,
        [Cities.Europe] = Regions.Europe,
        [Cities.AsiaWorld] = Regions.Asia,
        [Cities.Asia] = Regions.Asia,
        [Cities.CaucasusWorld] = Regions.Caucasus,
        [Cities.IsraelWorld] = Regions.Israel,
        [Cities.Kyiv] = Regions.Ukraine,
        [Cities.Kharkiv] = Regions.Ukraine,
        [Cities.Odesa] = Regions.Ukraine,
        [Cities.Dnipro] = Regions.Ukraine,
        [Cities.Lviv] = Regions.Ukraine,
        [Cities.Warsaw] = Regions.Europe,
        [Cities.Berlin] = Regions.Europe,
        [Cities.Prague] = Regions.Europe,
        [Cities.Vilnius] = Regions.Europe,
        [Cities.Riga] = Regions.Europe,
        [Cities.NewYork] = Regions.America,
        [Cities.Toronto] = Regions.America,
        [Cities.Almaty] = Regions.Asia,
        [Cities.Tashkent] = Regions.Asia,
        [Cities.Tbilisi] = Regions.Caucasus,
        [Cities.Yerevan] = Regions.Caucasus,
        [Cities.Baku] = Regions.Caucasus,
        [Cities.TelAviv] = Regions.Israel,
    };

    /// <summary>The region of a city; Unknown for unknown places, Global and Region.</summary>
    public static Regions GetRegion(Cities city) =>
        CityRegions.TryGetValue(city, out var region) ? region : Regions.Unknown;
}

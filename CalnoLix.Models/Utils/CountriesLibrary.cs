/*
 * Looks up the country of a tournament location code in a fixed table and returns a placeholder
 * for anything the table lacks.
 */
namespace CalnoLix.Utils;

public static class CountriesLibrary
{
    /// <summary>
    /// Only real cities and the three online codes are listed. None, Region, the regional world
    /// codes, Europe and Asia are absent and so fall to WhiteSpot, which means GetCountry never
    /// returns Countries.None. A city added to Cities without an entry here also becomes WhiteSpot.
    /// </summary>
    private static readonly Dictionary<Cities, Countries> CityCountries = new()
    {
        [Cities.Online] = Countries.Global,
        [Cities.OnlineWorld] = Countries.Global,
        [Cities.Global] = Countries.Global,
        [Cities.Kyiv] = Countries.Ukraine,
        [Cities.Kharkiv] = Countries.Ukraine,
        [Cities.Odesa] = Countries.Ukraine,
        [Cities.Dnipro] = Countries.Ukraine,
        [Cities.Lviv] = Countries.Ukraine,
        [Cities.Warsaw] = Countries.Poland,
        [Cities.Berlin] = Countries.Germany,
        [Cities.Prague] = Countries.Czechia,
        [Cities.Vilnius] = Countries.Lithuania,
        [Cities.Riga] = Countries.Latvia,
        [Cities.NewYork] = Countries.USA,
        [Cities.Toronto] = Countries.Canada,
        [Cities.Almaty] = Countries.Kazakhstan,
        [Cities.Tashkent] = Countries.Uzbekistan,
        [Cities.Tbilisi] = Countries.Georgia,
        [Cities.Yerevan] = Countries.Armenia,
        [Cities.Baku] = Countries.Azerbaijan,
        [Cities.TelAviv] = Countries.Israel,
    };

    /// <summary>
    /// The country of a city. Online events give Global; unknown places and the world-region
    /// placeholders give WhiteSpot.
    /// </summary>
    public static Countries GetCountry(Cities city) =>
        CityCountries.TryGetValue(city, out var country) ? country : Countries.WhiteSpot;
}

/*
 * Maps each tournament location code to a Russian display name and falls back to the enum's own
 * name for codes the table lacks.
 */
namespace CalnoLix.Utils;

public static class CitiesLibrary
{
    /// <summary>
    /// Keyed by value, so Unknown and Default, which equal None, share its entry; Online and
    /// OnlineWorld, and Europe and EhuropeWorld, show the same text. A code outside the table, such
    /// as (Cities)999, falls back to ToString and gives "999".
    /// </summary>
    private static readonly Dictionary<Cities, string> CityNames = new()
    {
        [Cities.None] = "Неизвестно",
        [Cities.Online] = "Онлайн",
        [Cities.Global] = "Весь мир",
        [Cities.Region] = "Регион",
        [Cities.OnlineWorld] = "Онлайн",
        [Cities.AmericaWorld] = "Америка",
        [Cities.EhuropeWorld] = "Европа",
        [Cities.AsiaWorld] = "Азия",
        [Cities.CaucasusWorld] = "Кавказ",
        [Cities.IsraelWorld] = "Израиль",
        [Cities.Europe] = "Европа",
        [Cities.Asia] = "Азия",
        [Cities.Kyiv] = "Киев",
        [Cities.Kharkiv] = "Харьков",
        [Cities.Odesa] = "Одесса",
        [Cities.Dnipro] = "Днепр",
        [Cities.Lviv] = "Львов",
        [Cities.Warsaw] = "Варшава",
        [Cities.Berlin] = "Берлин",
        [Cities.Prague] = "Прага",
        [Cities.Vilnius] = "Вильнюс",
        [Cities.Riga] = "Рига",
        [Cities.NewYork] = "Нью-Йорк",
        [Cities.Toronto] = "Торонто",
        [Cities.Almaty] = "Алматы",
        [Cities.Tashkent] = "Ташкент",
        [Cities.Tbilisi] = "Тбилиси",
        [Cities.Yerevan] = "Ереван",
        [Cities.Baku] = "Баку",
        [Cities.TelAviv] = "Тель-Авив",
    };

    /// <summary>The Russian display name of a city; an unlisted code gives its enum name.</summary>
    public static string GetCityName(Cities city) =>
        CityNames.TryGetValue(city, out var name) ? name : city.ToString();
}

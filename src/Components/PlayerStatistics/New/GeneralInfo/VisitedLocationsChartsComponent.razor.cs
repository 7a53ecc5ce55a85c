/*
 * Turns a player's tournament statistics into per-city and per-country tournament counts for
 * charts, each list sorted from most to fewest tournaments. Both lists and their color lists are
 * recomputed on every read. Setting either large-tournaments-only flag re-renders the component,
 * so the next read applies the new filter.
 */
using CalnoLix.DAL.DboModels.DboCustomResults;
using CalnoLix.Models;
using CalnoLix.Utils;
using CalnoLix.WebUI.Components.Shared;
using Microsoft.AspNetCore.Components;

#pragma warning disable CS8618

namespace CalnoLix.WebUI.Components.PlayerStatistics.New.GeneralInfo;

public partial class VisitedLocationsChartsComponent : ComponentBase
{
    [Parameter, EditorRequired] public required List<PlayerTournamentStatisticsDto> TournamentsStatistics { get; set; }

    /// <summary>
    /// Unknown cities are dropped, and with the flag on only large tournaments are counted. For
    /// example, tournaments in cities A, A and B give A=2 and B=1.
    /// </summary>
    private List<LocationData> Cities => TournamentsStatistics
        .Where(v => v.City != CalnoLix.Utils.Cities.Unknown)
        .Where(v => !CitiesLargeTournamentsOnly || v.IsLargeTournament())
        .Select(v => v.City)
        .GroupBy(c => c, (c, list) => new LocationData(c.ToString(), list.Count()))
        .OrderByDescending(v => v.Value)
        .ToList();

    /// <summary>
    /// Unknown cities are not excluded here; each tournament counts toward whatever country the
    /// library returns for its city.
    /// </summary>
    private List<LocationData> Countries => TournamentsStatistics
        .Where(v => !CountriesLargeTournamentsOnly || v.IsLargeTournament())
        .Select(v => CountriesLibrary.GetCountry(v.City))
        .GroupBy(c => c, (c, list) => new LocationData(c.ToString(), list.Count()))
        .OrderByDescending(v => v.Value)
        .ToList();


    /// <summary>
    /// One color is generated per entry, so the color count matches the number of chart slices.
    /// </summary>
    private IList<string> CityColors => ColorGenerator.GenerateColors(Cities.Count);
    private IList<string> CountryColors => ColorGenerator.GenerateColors(Countries.Count);


    private bool citiesLargeTournamentsOnly;
    private bool CitiesLargeTournamentsOnly
    {
        get => citiesLargeTournamentsOnly;
        set
        {
            citiesLargeTournamentsOnly = value;
            // Requests a re-render so the charts read the lists again with the new filter.
            StateHasChanged();
        }
    }

    private bool countriesLargeTournamentsOnly;
    private bool CountriesLargeTournamentsOnly
    {
        get => countriesLargeTournamentsOnly;
        set
        {
            countriesLargeTournamentsOnly = value;
            StateHasChanged();
        }
    }

    private static IList<string> GetColorsForCountries() => new[]
    {
        "#594AE2", "#ABE5A1",
        "#0065ff", "#39539E",
        "#0077B5", "#FF0000",
        "#00CC66", "#FFC107", "#9C27B0", "#607D8B", "#4CAF50", "#FF5722"
    };

    private static IList<string> GetColorsForCities() => new[]
    {
        "#FF5722", "#4CAF50", "#FFC107", "#9C27B0", "#607D8B", "#00BCD4", "#E91E63", "#3F51B5", "#8BC34A", "#FF9800",
        "#795548", "#009688"
    };

    /// <summary>
    /// Value holds a tournament count, stored as a double.
    /// </summary>
    public record LocationData(string Name, double Value);
}

/*
 * Turns a player's per-tournament results into city and country summaries for
 * LocationsGridComponent. Both lists are built the same way: filter the tournaments, group them by
 * location, sum each role's wins and games per group, derive win rates, and sort by tournament
 * count. Each grid has its own large-tournaments-only flag, and toggling a flag re-renders the
 * component so its list is rebuilt on the next read.
 */
using CalnoLix.DAL.DboModels.DboCustomResults;
using CalnoLix.Models;
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.Utils;
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Components.PlayerStatistics.New.GeneralInfo;

public partial class VisitedLocationsGridsComponent : ComponentBase
{
    [Parameter, EditorRequired]
    public required List<PlayerTournamentStatisticsDto> TournamentsStatistics { get; set; }

    [Parameter]
    public required GlobalStatisticsDto GlobalStatistics { get; set; }

    private bool citiesLargeTournamentsOnly;
    private bool countriesLargeTournamentsOnly;

    private bool CitiesLargeTournamentsOnly
    {
        get => citiesLargeTournamentsOnly;
        // Calling StateHasChanged after the write makes Blazor re-render, so the city grid shows
        // the refiltered list.
        set
        {
            citiesLargeTournamentsOnly = value;
            StateHasChanged();
        }
    }

    private bool CountriesLargeTournamentsOnly
    {
        get => countriesLargeTournamentsOnly;
        set
        {
            countriesLargeTournamentsOnly = value;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Each read regroups the whole tournament list and keeps the first five locations of the
    /// sorted result, or fewer if there are fewer groups.
    /// </summary>
    private List<LocationsGridComponent.LocationStats> Top3Cities => GetCityStats().Take(5).ToList();
    private List<LocationsGridComponent.LocationStats> Top3Countries => GetCountryStats().Take(5).ToList();

    private List<LocationsGridComponent.LocationStats> GetCityStats()
    {
        // Online tournaments are dropped before grouping, so they never form a city row; the
        // country grouping below keeps them. When the flag is off, the left side of the OR is true
        // and every tournament passes. OrderByDescending is stable, so cities with equal counts
        // keep the order in which they first appear.
        return TournamentsStatistics
            .Where(v => v.City != Cities.Online)
            .Where(v => !CitiesLargeTournamentsOnly || LargeTournamentRules.IsLargeTournament(v))
            .GroupBy(s => s.City)
            .Select(g => new LocationsGridComponent.LocationStats
            {
                Name = g.Key.ToString(),
                TournamentsCount = g.Count(),
                CitizenWinRate = CalculateWinRate(g.Sum(s => s.WonCitizen), g.Sum(s => s.TotalCitizen)),
                SheriffWinRate = CalculateWinRate(g.Sum(s => s.WonSheriff), g.Sum(s => s.TotalSheriff)),
                MafiaWinRate = CalculateWinRate(g.Sum(s => s.WonMafia), g.Sum(s => s.TotalMafia)),
                DonWinRate = CalculateWinRate(g.Sum(s => s.WonDon), g.Sum(s => s.TotalDon)),
                CitizenWon = g.Sum(s => s.WonCitizen),
                CitizenTotal = g.Sum(s => s.TotalCitizen),
                SheriffWon = g.Sum(s => s.WonSheriff),
                SheriffTotal = g.Sum(s => s.TotalSheriff),
                MafiaWon = g.Sum(s => s.WonMafia),
                MafiaTotal = g.Sum(s => s.TotalMafia),
                DonWon = g.Sum(s => s.WonDon),
                DonTotal = g.Sum(s => s.TotalDon)
            })
            .OrderByDescending(s => s.TournamentsCount)
            .ToList();
    }

    private List<LocationsGridComponent.LocationStats> GetCountryStats()
    {
        // Groups by the country that CountriesLibrary returns for each city, so tournaments from
        // several cities can merge into one row.
        return TournamentsStatistics
            .Where(v => !CountriesLargeTournamentsOnly || LargeTournamentRules.IsLargeTournament(v))
            .GroupBy(s => CountriesLibrary.GetCountry(s.City))
            .Select(g => new LocationsGridComponent.LocationStats
            {
                Name = g.Key.ToString(),
                TournamentsCount = g.Count(),
                CitizenWinRate = CalculateWinRate(g.Sum(s => s.WonCitizen), g.Sum(s => s.TotalCitizen)),
                SheriffWinRate = CalculateWinRate(g.Sum(s => s.WonSheriff), g.Sum(s => s.TotalSheriff)),
                MafiaWinRate = CalculateWinRate(g.Sum(s => s.WonMafia), g.Sum(s => s.TotalMafia)),
                DonWinRate = CalculateWinRate(g.Sum(s => s.WonDon), g.Sum(s => s.TotalDon)),
                CitizenWon = g.Sum(s => s.WonCitizen),
                CitizenTotal = g.Sum(s => s.TotalCitizen),
                SheriffWon = g.Sum(s => s.WonSheriff),
                SheriffTotal = g.Sum(s => s.TotalSheriff),
                MafiaWon = g.Sum(s => s.WonMafia),
                MafiaTotal = g.Sum(s => s.TotalMafia),
                DonWon = g.Sum(s => s.WonDon),
                DonTotal = g.Sum(s => s.TotalDon)
            })
            .OrderByDescending(s => s.TournamentsCount)
            .ToList();
    }

    /// <summary>
    /// Returns a fraction from 0 to 1, not a percentage: 3 won of 4 gives 0.75. A role with no
    /// games (total 0) yields 0 instead of dividing by zero.
    /// </summary>
    private double CalculateWinRate(int won, int total)
    {
        return total > 0 ? (1.0 * won / total) : 0;
    }
}

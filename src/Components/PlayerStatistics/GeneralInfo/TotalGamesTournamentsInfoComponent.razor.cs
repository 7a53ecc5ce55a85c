/*
 * Turns per-tier counts of games and tournaments into labelled, coloured entries and adds one
 * entry for the main player. On initialization, each tier value first gets a fixed colour. The two
 * dictionaries are then read in numeric tier order to fill two pairs of parallel lists, one of
 * entries and one of colours. The main player's totals are computed from the tournament list.
 */
using CalnoLix.DAL.DboModels.DboCustomResults;
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.WebUI.Components.Shared;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace CalnoLix.WebUI.Components.PlayerStatistics.GeneralInfo;

public partial class TotalGamesTournamentsInfoComponent : ComponentBase
{
    /// <summary>
    /// Enumerated during initialization, so it is expected to be set by then.
    /// </summary>
    [Parameter]
    public Dictionary<GlobalStatisticsTopEnum, int> GamesCountGlobalStatistics { get; set; }

    [Parameter]
    public Dictionary<GlobalStatisticsTopEnum, int> TournamentsCountGlobalStatistics { get; set; }

    [Parameter]
    public string MainPlayerName { get; set; }

    [Parameter]
    public List<PlayerTournamentStatisticsDto> TournamentsStatistics { get; set; }

    /// <summary>
    /// Sums TotalGames over all tournaments; a null list yields 0.
    /// </summary>
    private int MainPlayerGamesCount => TournamentsStatistics?.Sum(t => t.TotalGames) ?? 0;
    /// <summary>
    /// Each list element counts as one tournament.
    /// </summary>
    private int MainPlayerTournamentsCount => TournamentsStatistics?.Count ?? 0;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // Must run first, because both list builders look up colours by tier key.
        InitializeColorMapping();
        await InitializeGameStatistics();
        await InitializeTournamentStatistics();
    }

    private void InitializeColorMapping()
    {
        var enums = Enum.GetValues(typeof(GlobalStatisticsTopEnum)).Cast<GlobalStatisticsTopEnum>().ToList();
        // Colour i goes to the value at index i, so a tier keeps the same colour in both lists.
        var colors = ColorGenerator.GenerateColors(enums.Count);

        for (int i = 0; i < enums.Count; i++)
        {
            topEnumColorMapping[enums[i]] = colors[i];
        }
    }

    private Task InitializeGameStatistics()
    {
        // Сбрасываем списки
        gamesRatings.Clear();
        gamesRatingsColors.Clear();

        // Numeric key order keeps gamesRatings and gamesRatingsColors index-aligned. A key without
        // a mapped colour would throw.
        foreach (var item in GamesCountGlobalStatistics.OrderBy(v => (int)v.Key))
        {
            // Strips "Top" from the enum name, so a value named Top10 is labelled "TOP 10%".
            gamesRatings.Add(new Player($"TOP {item.Key.ToString().Replace("Top", "")}%", item.Value));
            gamesRatingsColors.Add(topEnumColorMapping[item.Key]);
        }

        mainGamesPlayer = new Player(MainPlayerName, MainPlayerGamesCount);
        return Task.CompletedTask;
    }

    private Task InitializeTournamentStatistics()
    {
        // Сбрасываем списки
        tournamentsRatings.Clear();
        tournamentsRatingsColors.Clear();

        // Same ordering and label rule as the games list.
        foreach (var item in TournamentsCountGlobalStatistics.OrderBy(v => (int)v.Key))
        {
            tournamentsRatings.Add(new Player($"TOP {item.Key.ToString().Replace("Top", "")}%", item.Value));
            tournamentsRatingsColors.Add(topEnumColorMapping[item.Key]);
        }

        mainTournamentsPlayer = new Player(MainPlayerName, MainPlayerTournamentsCount);
        return Task.CompletedTask;
    }

    // Сопоставляем enum с цветом
    private Dictionary<GlobalStatisticsTopEnum, string> topEnumColorMapping = new();

    // Списки для хранения данных
    private List<Player> gamesRatings = new();
    /// <summary>
    /// Holds the colour for the entry at the same index in gamesRatings.
    /// </summary>
    private List<string> gamesRatingsColors = new();

    private Player mainGamesPlayer;

    private List<Player> tournamentsRatings = new();
    private List<string> tournamentsRatingsColors = new();

    private Player mainTournamentsPlayer;

    public record Player(string Name, int Value);
}

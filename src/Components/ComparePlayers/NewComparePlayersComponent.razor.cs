/*
 * Renders a comparison between two players under shared game filters, built on
 * BaseFilterableComponent. Global statistics load once at startup. On URL parameters the second
 * player comes from "player2Id" and the first from the base PlayerId. Each URL or filter change
 * reloads the comparison through ComparePlayersQueryHandler whenever CanCompare holds. The result
 * is shown by a matchup key that picks one game list, and search and statistics links are rebuilt
 * from the current filters.
 */
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.ComparePlayers;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.WebUI.Components.Common;
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.Models.Queries;
using CalnoLix.Models.Queries.ComparePlayers;
using CalnoLix.Models.QueryResults;
using CalnoLix.WebUI.Pages;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using System.Collections.Generic;

namespace CalnoLix.WebUI.Components.ComparePlayers;

public partial class NewComparePlayersComponent : BaseFilterableComponent
{
    /// <summary>
    /// Matchup key read by GetFilteredGames; OnPlayersSelectionChanged also sets it back to "rr".
    /// </summary>
    private string selectedMatchup = "rr";
    private int? playerId1;
    private int? playerId2;
    private MafiaPlayerInfoDto playerInfo1;
    private MafiaPlayerInfoDto playerInfo2;
    private bool isLoading = false;
    private PlayersComparisonResultDto comparisonResult;
    private GlobalStatisticsDto globalStatistics;

    [Inject]
    public required IBrowserQueryHandler<ComparePlayersQuery, PlayersComparisonResultDto> ComparePlayersQueryHandler { get; set; }

    [Inject]
    public required IBrowserQueryHandler<GetGlobalStatisticsQuery, GetGlobalStatisticsQueryResult> GetGlobalStatisticsQueryHandler { get; set; }

    /// <summary>
    /// Both ids must be set and differ, and a user must be present: ids 5 and 5 give false, so no
    /// query is sent.
    /// </summary>
    private bool CanCompare => playerId1.HasValue && playerId2.HasValue && playerId1 != playerId2 && CurrentUser != null;

    /// <summary>
    /// Adds the second player to the URL parameters; while playerId2 is null the entry's value is
    /// null.
    /// </summary>
    protected override Dictionary<string, string> CustomUrlParameters => new Dictionary<string, string>
    {
        { "player2Id", playerId2?.ToString() }
    };

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        var globalStatisticsResult = await GetGlobalStatisticsQueryHandler.Handle(new GetGlobalStatisticsQuery(), false);
        // Stays null when the handler returns null.
        globalStatistics = globalStatisticsResult?.GlobalStatistics;
    }

    protected override async Task<bool> HandleUrlParameters(Dictionary<string, Microsoft.Extensions.Primitives.StringValues>? parameters)
    {
        // The second player is parsed before the base call, so it is already set when CanCompare
        // is checked below.
        if (parameters != null)
        {
            // Parse player2Id from URL
            playerId2 = parameters.GetIntParameter("player2Id");
        }

        if (await base.HandleUrlParameters(parameters))
        {
            // The first player is copied only when the base handling returns true; otherwise the
            // previous value stays.
            playerId1 = PlayerId;
        }

        // Runs before CanCompare because CanCompare depends on CurrentUser.
        await InvalidateCurrentUser(); // From BaseFilterableComponent

        if (CanCompare)
        {
            await LoadComparisonData();
        }

        return true;
    }

    // Target for the filter component's FilterChanged event
    private async Task OnCompareFilterChanged((DateRange? Range, bool? Online, IEnumerable<MafiaOrganizations> Organizations, IEnumerable<GamesStatus> GamesStatuses) filter)
    {
        // With no first player the filter change is ignored, and the base filters are not updated.
        if (!playerId1.HasValue) return; // Ensure PlayerId1 is set

        // Set before base.OnFilterChanged so PlayerId and playerId1 agree after the filter change.
        PlayerId = playerId1.Value; // Keep base PlayerId in sync

        await base.OnFilterChanged(filter);

        if (CanCompare)
        {
            await LoadComparisonData();
        }
    }

    private async Task LoadComparisonData()
    {
        if (!playerId1.HasValue || !playerId2.HasValue) return;

        isLoading = true;
        // Clears the old result and re-renders, so the loading state shows during the await.
        comparisonResult = null;
        StateHasChanged();

        try
        {
            // Use the protected filter properties from the base class
            var query = new ComparePlayersQuery(
                playerId1.Value,
                playerId2.Value,
                Online,
                OrganizationsFilter,
                DateFromFilter,
                DateToFilter,
                GetEffectiveGamesStatuses()
            );

            var result = await ComparePlayersQueryHandler.Handle(query);
            comparisonResult = result;
            // if comparisonResult, Player1, Player2 are null, add a snackbar message that no data found
            if (comparisonResult?.Player1 == null || comparisonResult?.Player2 == null)
            {
                comparisonResult = null;
                Snackbar.Add("Не найдено данных по игрокам", Severity.Error);
            }
        }
        catch (Exception ex)
        {
            // comparisonResult stays null here because it was cleared before the try.
            Snackbar.Add($"Ошибка при загрузке данных: {ex.Message}", Severity.Error);
        }
        finally
        {
            // Runs on success and failure alike, so the loading flag never stays set.
            isLoading = false;
            StateHasChanged();
        }
    }

    private void SelectMatchup(string matchup)
    {
        selectedMatchup = matchup;
        StateHasChanged();
    }

    private List<MafiaGameDto> GetFilteredGames()
    {
        if (comparisonResult == null)
            return new List<MafiaGameDto>();

        // "rb" gives GamesRedBlack and "br" gives GamesBlackRed; any key other than the four
        // listed falls back to GamesTogether.
        return selectedMatchup switch
        {
            "rr" => comparisonResult.GamesRedRed,
            "bb" => comparisonResult.GamesBlackBlack,
            "rb" => comparisonResult.GamesRedBlack,
            "br" => comparisonResult.GamesBlackRed,
            _ => comparisonResult.GamesTogether
        };
    }

    /// <summary>
    /// Rebuilt from the current filters on every read, so links follow filter changes without extra
    /// state.
    /// </summary>
    private string PlayerStatisticsUrlTemplate =>
        PageRoutes.BuildPlayerGeneralStatisticsUrl(
            "<0>",
            OrganizationsFilter,
            DateFromFilter,
            DateToFilter,
            Online
        );

    private string SearchPlayer1GamesUrlPrefix =>
        playerId1.HasValue ? PageRoutes.BuildSearchGamesUrl(
            OrganizationsFilter,
            DateFromFilter,
            DateToFilter,
            playerId1.Value,
            Online,
            GetEffectiveGamesStatuses()
        ) : string.Empty;

    private string SearchPlayer2GamesUrlPrefix =>
        playerId2.HasValue ? PageRoutes.BuildSearchGamesUrl(
            OrganizationsFilter,
            DateFromFilter,
            DateToFilter,
            playerId2.Value,
            Online,
            GetEffectiveGamesStatuses()
        ) : string.Empty;

    /// <summary>
    /// Clears the result and resets the matchup to "rr" without reloading; the next URL or filter
    /// change reloads it.
    /// </summary>
    private void OnPlayersSelectionChanged()
    {
        // Reset comparison when either player changes
        comparisonResult = null;
        selectedMatchup = "rr";
        StateHasChanged();
    }
}

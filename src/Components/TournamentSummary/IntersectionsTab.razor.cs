/*
 * Loads a tournament's future games and counts, for every pair of players, how many of those games
 * they share. It then offers helpers for drawing a heat-map matrix from those counts. Each time
 * parameters are set, the games are reloaded. BuildIntersectionMatrix fills the shared player
 * list, pair counts and maximum count, which GetIntersectionCount, GetCellClass and the ordering
 * helpers read. With search text, the columns narrow to matching names and the rows are reordered
 * by their counts against those columns.
 */
using CalnoLix.Models.DTOs;
using CalnoLix.Models.Queries.Tournaments;
using CalnoLix.WebUI.Pages;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;

namespace CalnoLix.WebUI.Components.TournamentSummary;

public partial class IntersectionsTab : BaseViewComponent
{
    private bool loading = false;
    private string? errorMessage = null;
    private string? searchText;
    private int totalGames = 0;
    /// <summary>
    /// Largest count held by any pair. It is the denominator for the heat buckets and stays 0 when
    /// no pair exists.
    /// </summary>
    private int maxIntersectionCount = 0;
    private List<MafiaPlayerInfoDto>? matrixPlayers;
    /// <summary>
    /// Keys always hold the smaller id as Left, so each unordered pair has a single entry.
    /// </summary>
    private Dictionary<(int Left, int Right), int>? intersectionMatrix;
    private ElementReference matrixScrollContainer;
    private ElementReference stickyHeaderContainer;

    [Parameter]
    public CalnoLix.Models.DTOs.TournamentSummary.TournamentSummaryDto? TournamentSummary { get; set; }

    [Parameter]
    public int TournamentId { get; set; }

    [Inject]
    private IBrowserQueryHandler<TournamentGetFutureGamesQuery, CalnoLix.Models.QueryResults.TournamentGetFutureGamesQueryResult> GetFutureGamesQueryHandler { get; set; } = null!;

    /// <summary>
    /// This runs after every render, not just the first, so the scroll-sync script is called again
    /// on each render while the matrix has players.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);

        if (matrixPlayers == null || matrixPlayers.Count == 0)
        {
            return;
        }

        await JsRuntime.InvokeVoidAsync(
            "attachIntersectionsHeaderScrollSync",
            matrixScrollContainer,
            stickyHeaderContainer);
    }

    /// <summary>
    /// The games are refetched on every parameter set, even if TournamentId is unchanged.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();
        await LoadFutureGames();
    }

    private async Task LoadFutureGames()
    {
        loading = true;
        errorMessage = null;
        // The state is re-rendered before the await so the loading state can show while the query
        // runs.
        StateHasChanged();
        
        try
        {
            var query = new TournamentGetFutureGamesQuery(TournamentId);
            var result = await GetFutureGamesQueryHandler.Handle(query);
            if (result == null || result.Games.Count == 0)
            {
                matrixPlayers = null;
                intersectionMatrix = null;
                maxIntersectionCount = 0;
                return;
            }

            totalGames = result.Games.Count;
            BuildIntersectionMatrix(result.Games);
        }
        catch (Exception ex)
        {
            errorMessage = $"Ошибка загрузки: {ex.Message}";
        }
        finally
        {
            loading = false;
            StateHasChanged();
        }
    }

    private void BuildIntersectionMatrix(List<CalnoLix.Models.QueryResults.FutureGameDto> games)
    {
        var playersById = new Dictionary<int, MafiaPlayerInfoDto>();
        var intersections = new Dictionary<(int Left, int Right), int>();

        foreach (var game in games)
        {
            foreach (var player in game.Players)
            {
                playersById.TryAdd(player.PlayerId, player);
            }

            // Ids are deduplicated so a player listed twice in one game neither pairs with
            // themselves nor counts twice for that game.
            var uniquePlayerIds = game.Players
                .Select(player => player.PlayerId)
                .Distinct()
                .ToList();

            // Each unordered pair in the game is counted once. For example, players 3, 1, 2 give
            // keys (1,3), (2,3) and (1,2), and each gains 1.
            for (int i = 0; i < uniquePlayerIds.Count; i++)
            {
                for (int j = i + 1; j < uniquePlayerIds.Count; j++)
                {
                    var key = NormalizeKey(uniquePlayerIds[i], uniquePlayerIds[j]);
                    intersections.TryAdd(key, 0);
                    intersections[key]++;
                }
            }
        }

        // A player's info comes from the first game they appear in, because TryAdd keeps the first
        // entry for an id.
        matrixPlayers = playersById.Values.OrderBy(player => player.Name).ToList();
        intersectionMatrix = intersections;
        // Max throws on an empty sequence, so games with fewer than two distinct players end with
        // 0 here.
        maxIntersectionCount = intersections.Count > 0 ? intersections.Values.Max() : 0;
    }

    private (int Left, int Right) NormalizeKey(int playerIdA, int playerIdB)
    {
        return playerIdA < playerIdB
            ? (playerIdA, playerIdB)
            : (playerIdB, playerIdA);
    }

    private int GetIntersectionCount(int playerIdA, int playerIdB)
    {
        // Diagonal cells and an unbuilt matrix both read as 0. A pair that never met is also 0.
        if (intersectionMatrix == null || playerIdA == playerIdB)
        {
            return 0;
        }

        var key = NormalizeKey(playerIdA, playerIdB);
        return intersectionMatrix.TryGetValue(key, out var value) ? value : 0;
    }

    private string GetCellClass(int count, bool isSelf)
    {
        if (isSelf || count == 0)
        {
            return string.Empty;
        }

        if (maxIntersectionCount <= 0)
        {
            return string.Empty;
        }

        var ratio = (double)count / maxIntersectionCount;
        // The ratio is scaled to a 0–10 bucket. For example, count 3 with max 7 gives 0.43 × 10 =
        // 4.3, which becomes bucket 4 and "ts-matrix-cell-heat-4". A count equal to the max gives
        // bucket 10.
        var bucket = (int)Math.Round(ratio * 10, MidpointRounding.AwayFromZero);
        return $"ts-matrix-cell-heat-{Math.Clamp(bucket, 0, 10)}";
    }

    private List<MafiaPlayerInfoDto> GetDisplayRowPlayers()
    {
        if (matrixPlayers == null)
        {
            return new List<MafiaPlayerInfoDto>();
        }

        if (string.IsNullOrWhiteSpace(searchText))
        {
            return matrixPlayers;
        }

        // Rows still include every player and are only reordered. Columns are the filtered set.
        var columnPlayers = GetDisplayColumnPlayers();
        return SortPlayersByColumns(matrixPlayers, columnPlayers);
    }

    private List<MafiaPlayerInfoDto> GetDisplayColumnPlayers()
    {
        if (matrixPlayers == null)
        {
            return new List<MafiaPlayerInfoDto>();
        }

        if (string.IsNullOrWhiteSpace(searchText))
        {
            return matrixPlayers;
        }

        // Matching is a case-insensitive substring test on the trimmed text. Players with a null
        // name never match.
        var search = searchText.Trim().ToLowerInvariant();
        return matrixPlayers
            .Where(player => player.Name != null && player.Name.ToLowerInvariant().Contains(search))
            .ToList();
    }

    private List<MafiaPlayerInfoDto> SortPlayersByColumns(
        IEnumerable<MafiaPlayerInfoDto> players,
        List<MafiaPlayerInfoDto> columnPlayers)
    {
        var sorted = players.ToList();

        if (columnPlayers.Count == 0)
        {
            return sorted;
        }

        // Rows with higher counts come first. The count against the first column player decides,
        // and later columns break ties only when earlier ones are equal. Next comes the sum over
        // all columns, then the name, compared case-insensitively.
        sorted.Sort((left, right) =>
        {
            foreach (var columnPlayer in columnPlayers)
            {
                var comparison = GetIntersectionCount(right.PlayerId, columnPlayer.PlayerId)
                    .CompareTo(GetIntersectionCount(left.PlayerId, columnPlayer.PlayerId));
                if (comparison != 0)
                {
                    return comparison;
                }
            }

            var totalComparison = GetColumnSortTotal(right.PlayerId, columnPlayers)
                .CompareTo(GetColumnSortTotal(left.PlayerId, columnPlayers));
            if (totalComparison != 0)
            {
                return totalComparison;
            }

            return string.Compare(left.Name, right.Name, StringComparison.OrdinalIgnoreCase);
        });

        return sorted;
    }

    /// <summary>
    /// When a row player is also a column player, their own cell adds 0 because
    /// GetIntersectionCount returns 0 for equal ids.
    /// </summary>
    private int GetColumnSortTotal(int playerId, List<MafiaPlayerInfoDto> columnPlayers)
    {
        return columnPlayers
            .Sum(otherPlayer => GetIntersectionCount(playerId, otherPlayer.PlayerId));
    }

    private string GetComparePlayersUrl(int playerId1, int playerId2)
    {
        return PageRoutes.BuildComparePlayersUrl(playerId1, playerId2);
    }
}

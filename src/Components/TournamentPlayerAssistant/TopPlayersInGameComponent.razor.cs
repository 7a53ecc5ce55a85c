/*
 * Ranks the players of the current game by several statistics and lists two rankings of player
 * pairs for display. Each seat in GameInsight.Game.Players is matched to its entry in
 * TournamentAssistant.ParticipantsStatistics, or to a placeholder, and then sorted in descending
 * order with a zero-based rank index attached. Two red-role rankings first use an order of player
 * ids supplied by GameInsight and fall back to sorting by a metric. The parameters must be set
 * before any ranking is read, and each ranking is rebuilt every time it is enumerated.
 */
using System.Linq;
using Microsoft.AspNetCore.Components;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.ComparePlayers;
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.Models.DTOs.PlayerAssistent;

namespace CalnoLix.WebUI.Components.TournamentPlayerAssistant;

/// <summary>
/// Top section for players in current game.
/// </summary>
public partial class TopPlayersInGameComponent : BaseViewComponent
{
    [Parameter]
    public FutureGameInsightsDto GameInsight { get; set; } = null!;

    [Parameter]
    public TournamentAssistantDto TournamentAssistant { get; set; } = null!;

    [Parameter]
    public GlobalStatisticsDto GlobalStatistics { get; set; } = null!;

    protected override Task OnInitializedAsync()
    {
        // Re-renders whenever the breakpoint changes so the layout can adapt; the handler ignores
        // both of its arguments.
        BreakpointChanged = (_, _) => StateHasChanged();
        return base.OnInitializedAsync();
    }


    /// <summary>
    /// OrderByDescending is a stable sort, so players with equal rates keep their seating order
    /// from the game.
    /// </summary>
    private IEnumerable<(MainPlayerPairStatisticsDto player, int index)> TopLxRate =>
        GetOrderedPlayers(p => p.OpponentPlayerStatistics.AllRoleStatistics.LxRate);

    private IEnumerable<(MainPlayerPairStatisticsDto player, int index)> TopSheriffKillRate =>
        GetOrderedPlayers(p => p.OpponentPlayerStatistics.AllRoleStatistics.SheriffKillRate);
        
    private IEnumerable<(MainPlayerPairStatisticsDto player, int index)> TopFirstBloodRate =>
        GetOrderedPlayers(p => p.OpponentPlayerStatistics.AllRoleStatistics.FirstBloodRate);

    private IEnumerable<(MainPlayerPairStatisticsDto player, int index)> TopRedGamesWithAddPointsRate =>
        GetOrderedPlayers(p => p.OpponentPlayerStatistics.RedRoleStatistics.GamesWithAddPointsRate);

    private IEnumerable<(MainPlayerPairStatisticsDto player, int index)> TopRedWinRate =>
        GetOrderedPlayers(p => p.OpponentPlayerStatistics.RedRoleStatistics.WinRate);

    /// <summary>
    /// Uses the supplied id order when it names at least one player in this game, and otherwise
    /// sorts by the in-game win rate.
    /// </summary>
    private IEnumerable<(MainPlayerPairStatisticsDto player, int index)> TopRedFirstBloodWinRate =>
        GetOrderedPlayers(GameInsight.TopRedFirstBloodWinRatePlayerIds, p => p.OpponentPlayerStatistics.RedRoleStatistics.WinRateInFirstBloodGames);

    private IEnumerable<(MainPlayerPairStatisticsDto player, int index)> TopRedNotFirstBloodWinRate =>
        GetOrderedPlayers(GameInsight.TopRedNotFirstBloodWinRatePlayerIds, p => p.OpponentPlayerStatistics.RedRoleStatistics.WinRateInNotFirstBloodGames);

    /// <summary>
    /// The index is the zero-based position after sorting, so the pair with the highest red-red win
    /// rate gets index 0.
    /// </summary>
    private IEnumerable<(SmallPlayersComparisonResultDto pair, int index)> TopStrongestRedPairs =>
        GameInsight.GamesBestPairs.TopStrongestRedPairs
            .OrderByDescending(p => p.WinRateRedRed)
            .Select((pair, index) => (pair, index));

    private IEnumerable<(SmallPlayersComparisonResultDto pair, int index)> TheMostGamesTogetherPairs =>
        GameInsight.GamesBestPairs.TheMostGamesTogetherPairs
            .OrderByDescending(p => p.TotalGames)
            .Select((pair, index) => (pair, index));

    /// <summary>
    /// These checks let the markup skip a pairs section when it has no entries.
    /// </summary>
    private bool HasTopStrongestRedPairs => GameInsight.GamesBestPairs.TopStrongestRedPairs.Count != 0;
    private bool HasTheMostGamesTogetherPairs => GameInsight.GamesBestPairs.TheMostGamesTogetherPairs.Count != 0;


    /// <summary>
    /// Yields one statistics entry per seat, in the game's seating order.
    /// </summary>
    private IEnumerable<MainPlayerPairStatisticsDto> CurrentGamePlayers =>
        GameInsight.Game.Players.Select(GetPlayerStatistics);
        
    private IEnumerable<(MainPlayerPairStatisticsDto player, int index)> GetOrderedPlayers(Func<MainPlayerPairStatisticsDto, double> metricSelector)
    {
        return CurrentGamePlayers
            .OrderByDescending(metricSelector)
            .Select((player, index) => (player, index));
    }

    private IEnumerable<(MainPlayerPairStatisticsDto player, int index)> GetOrderedPlayers(
        IReadOnlyCollection<int>? orderedPlayerIds,
        Func<MainPlayerPairStatisticsDto, double> fallbackMetricSelector)
    {
        // A null or empty id list carries no order, so the players are ranked by the metric
        // instead.
        if (orderedPlayerIds == null || orderedPlayerIds.Count == 0)
        {
            return GetOrderedPlayers(fallbackMetricSelector);
        }

        // Join keeps the order of the ids and drops any id without a player in this game, along
        // with any player whose id is missing. For example, ids [7, 3, 9] with only 3 and 7 seated
        // give [7, 3] with indices 0 and 1.
        var orderedPlayers = orderedPlayerIds
            .Join(
                CurrentGamePlayers,
                playerId => playerId,
                player => player.OpponentPlayerStatistics.PlayerInfo.PlayerId,
                (_, player) => player)
            .ToList();

        // If none of the ids matched a seated player, the ranking falls back to the metric so it
        // is never empty while players are seated.
        return orderedPlayers.Count == 0
            ? GetOrderedPlayers(fallbackMetricSelector)
            : orderedPlayers.Select((player, index) => (player, index));
    }

    /// <summary>
    /// A player without tournament statistics gets a placeholder pair, so the rankings never
    /// contain null entries.
    /// </summary>
    private MainPlayerPairStatisticsDto GetPlayerStatistics(MafiaPlayerInfoDto player)
        => TournamentAssistant.ParticipantsStatistics
               .FirstOrDefault(ps => ps.OpponentPlayerStatistics.PlayerInfo.PlayerId == player.PlayerId)
           ?? TournamentAssistantPlaceholderFactory.CreatePair(player);
}

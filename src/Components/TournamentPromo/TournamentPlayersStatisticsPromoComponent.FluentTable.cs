/*
 * Supplies the row data, per-cell highlight classes and footer averages for a MudBlazor table of
 * individual player statistics. Each footer aggregate is a custom AggregateDefinition that
 * averages one column over the rows and formats the result as text. Most of them go through
 * BuildAverageAggregation, which guards against an empty row set. The two Elo aggregates instead
 * average nullable decimals, which tolerates empty input on its own.
 */
using CalnoLix.Models.DTOs.PlayerStatistics;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CalnoLix.WebUI.Components.TournamentPromo;

public partial class TournamentPlayersStatisticsPromoComponent
{
    /// <summary>
    /// These rows feed the table, and GetMetricCellClass also ranks each cell against them; the
    /// list may be null.
    /// </summary>
    [Parameter]
    public List<IndividualPlayerStatisticsDto>? Statistics { get; set; }

    [Parameter]
    public bool Loading { get; set; }

    /// <summary>
    /// This wraps a formatted average with the "Avg:" prefix. Formatters that average non-nullable
    /// values need at least one item, so an empty sequence shows just "Avg:".
    /// </summary>
    private static AggregateDefinition<TItem> BuildAverageAggregation<TItem>(
        Func<IEnumerable<TItem>, string> formatter)
    {
        // Enumerable.Average over non-nullable values throws InvalidOperationException on an empty
        // sequence, so the formatter runs only when at least one row exists.
        return new AggregateDefinition<TItem>
        {
            Type = AggregateType.Custom,
            CustomAggregate = items => items.Any() ? $"Avg:{formatter(items)}" : "Avg:"
        };
    }

    /// <summary>
    /// A tournament counts unless Ignore is exactly true, so a null Ignore still counts; a null
    /// TournamentsStatistics list yields 0.
    /// </summary>
    private int GetLargeTournamentsCount(IndividualPlayerStatisticsDto statistics)
    {
        return statistics.TournamentsStatistics?.Count(v =>
                   v.Ignore != true && Models.LargeTournamentRules.IsLargeTournament(v)) ??
               default;
    }

    /// <summary>
    /// The whole column is rebuilt from Statistics on every call by applying the selector to each
    /// row. When Statistics is null, the helper receives null instead of a list.
    /// </summary>
    private string GetMetricCellClass(
        Func<IndividualPlayerStatisticsDto, double> selector,
        double value,
        bool inverted = false)
    {
        return Components.GroupStatistics.GroupStatisticsHighlightHelper.GetHighlightClass(
            Statistics?.Select(selector).ToList(),
            value,
            inverted,
            true);
    }

    /// <summary>
    /// Averaging nullable decimals skips nulls and returns null when no values are present. In that
    /// case "?." produces null, and concatenating null leaves just "Avg:". For example, EloAfter
    /// values 1500, 1600 and null give "Avg:1550".
    /// </summary>
    private AggregateDefinition<IndividualPlayerStatisticsDto> playerCurrentEloAggregation = new()
    {
        Type = AggregateType.Custom,
        CustomAggregate = items => "Avg:" + items
            .Average(x => (decimal?)x.GlobalCurrentAndMaxElo?.CurrentElo?.EloAfter)
            ?.ToString("F0"),
    };

    /// <summary>
    /// Works the same way as the current-Elo footer, but reads each player's MaxElo.
    /// </summary>
    private AggregateDefinition<IndividualPlayerStatisticsDto> playerMaxEloAggregation = new()
    {
        Type = AggregateType.Custom,
        CustomAggregate = items => "Avg:" + items
            .Average(x => (decimal?)x.GlobalCurrentAndMaxElo?.MaxElo?.EloAfter)
            ?.ToString("F0"),
    };

    /// <summary>
    /// Repeats the filter in GetLargeTournamentsCount so the footer matches the cells, so change
    /// both together. For example, counts 2 and 4 give "Avg:3".
    /// </summary>
    private AggregateDefinition<IndividualPlayerStatisticsDto> totalTournamentsAggregation =
        BuildAverageAggregation<IndividualPlayerStatisticsDto>(items =>
            items.Average(x => x.TournamentsStatistics?.Count(v =>
                                   v.Ignore != true && Models.LargeTournamentRules.IsLargeTournament(v)) ?? default)
                .ToString("F0"));

    /// <summary>
    /// F2 keeps two decimals, so places of 0.25 and 0.75 give "Avg:0.50" in a culture that uses a
    /// dot as the separator.
    /// </summary>
    private AggregateDefinition<IndividualPlayerStatisticsDto> averageRelativePlaceAggregation =
        BuildAverageAggregation<IndividualPlayerStatisticsDto>(items =>
            items.Average(x => x.AverageRelativePlace)
                .ToString("F2"));

    /// <summary>
    /// This and the award and placement footers below average a per-player count, so values 1 and 2
    /// give "Avg:1.50".
    /// </summary>
    private AggregateDefinition<IndividualPlayerStatisticsDto> mvpCountAggregation =
        BuildAverageAggregation<IndividualPlayerStatisticsDto>(items =>
            items.Average(x => x.MvpCount)
                .ToString("F2"));

    private AggregateDefinition<IndividualPlayerStatisticsDto> bestCitizenCountAggregation =
        BuildAverageAggregation<IndividualPlayerStatisticsDto>(items =>
            items.Average(x => x.BestCitizenCount)
                .ToString("F2"));

    private AggregateDefinition<IndividualPlayerStatisticsDto> bestMafiaCountAggregation =
        BuildAverageAggregation<IndividualPlayerStatisticsDto>(items =>
            items.Average(x => x.BestMafiaCount)
                .ToString("F2"));

    private AggregateDefinition<IndividualPlayerStatisticsDto> bestSheriffCountAggregation =
        BuildAverageAggregation<IndividualPlayerStatisticsDto>(items =>
            items.Average(x => x.BestSheriffCount)
                .ToString("F2"));

    private AggregateDefinition<IndividualPlayerStatisticsDto> bestDonCountAggregation =
        BuildAverageAggregation<IndividualPlayerStatisticsDto>(items =>
            items.Average(x => x.BestDonCount)
                .ToString("F2"));

    private AggregateDefinition<IndividualPlayerStatisticsDto> firstPlaceCountAggregation =
        BuildAverageAggregation<IndividualPlayerStatisticsDto>(items =>
            items.Average(x => x.FirstPlaceCount)
                .ToString("F2"));

    private AggregateDefinition<IndividualPlayerStatisticsDto> secondPlaceCountAggregation =
        BuildAverageAggregation<IndividualPlayerStatisticsDto>(items =>
            items.Average(x => x.SecondPlaceCount)
                .ToString("F2"));

    private AggregateDefinition<IndividualPlayerStatisticsDto> thirdPlaceCountAggregation =
        BuildAverageAggregation<IndividualPlayerStatisticsDto>(items =>
            items.Average(x => x.ThirdPlaceCount)
                .ToString("F2"));

    private AggregateDefinition<IndividualPlayerStatisticsDto> top10CountAggregation =
        BuildAverageAggregation<IndividualPlayerStatisticsDto>(items =>
            items.Average(x => x.Top10Count)
                .ToString("F2"));
}

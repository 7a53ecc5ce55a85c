/*
 * Supplies the helper logic for a Blazor component that shows a player's Elo ratings and ranks,
 * with all data coming in through parameters from the parent. The rating helpers treat both null
 * and a NullEloRatingByTournamentDto instance as no rating, and fall back to a dash, null or an
 * empty string. GetRandomPlayersForMetric looks up keys, such as those built by
 * GetGlobalMetricKey, in PercentileRankRandomPlayers.
 */
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.GlobalStatistics;
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Components.PlayerStatistics.New.GeneralInfo;

public partial class PlayerRatingHorizontalComponent
{
    /// <summary>
    /// The parent must set this; it combines with a rating's EloType to build the Elo top link.
    /// </summary>
    [Parameter, EditorRequired] public required int PlayerId { get; set; }
    [Parameter] public EloRatingByTournamentDto? CurrentGlobalEloRating { get; set; }
    [Parameter] public EloRatingByTournamentDto? MaxGlobalEloRating { get; set; }

    [Parameter] public EloRatingByTournamentDto? CurrentSeasonEloRating { get; set; }
    [Parameter] public EloRatingByTournamentDto? LastYearEloRating { get; set; }

    [Parameter] public int? GlobalEloRank { get; set; }
    [Parameter] public int? CurrentSeasonEloRank { get; set; }
    [Parameter] public int? LastYearEloRank { get; set; }
    [Parameter]
    public Dictionary<GlobalStatisticsTopEnum, double>? TotalEloGlobalStatistics { get; set; }

    [Parameter]
    public Dictionary<GlobalStatisticsTopEnum, double>? LastYearEloGlobalStatistics { get; set; }

    [Parameter]
    public Dictionary<string, Dictionary<GlobalStatisticsTopEnum, List<Models.DTOs.GlobalStatistics.MafiaPlayerMetricInfoDto>>>?
        PercentileRankRandomPlayers { get; set; }

    /// <summary>
    /// Shows an em dash when there is no rating; otherwise EloAfter gets two decimals under the
    /// current culture, so 1523.456 becomes 1523.46.
    /// </summary>
    private string GetEloText(EloRatingByTournamentDto? rating)
    {
        if (rating is null || rating is NullEloRatingByTournamentDto)
            return "—";

        return rating.EloAfter.ToString("F2");
    }

    /// <summary>
    /// Returns null in the same cases, so callers can tell a missing rating from a zero rating.
    /// </summary>
    private decimal? GetEloValue(EloRatingByTournamentDto? rating)
    {
        if (rating is null || rating is NullEloRatingByTournamentDto)
            return null;

        return rating.EloAfter;
    }

    /// <summary>
    /// Without a rating the link is empty rather than pointing at the Elo top page.
    /// </summary>
    private string GetEloTopLink(EloRatingByTournamentDto? rating)
    {
        if (rating is null || rating is NullEloRatingByTournamentDto)
            return string.Empty;

        return Pages.PageRoutes.BuildEloTopUrlWithHighlight(PlayerId, rating.EloType);
    }

    /// <summary>
    /// For example, "Rating" becomes "Global.Rating".
    /// </summary>
    private string GetGlobalMetricKey(string propertyName)
    {
        return $"Global.{propertyName}";
    }

    /// <summary>
    /// Returns null both when the dictionary is missing and when the key is absent, so a missing
    /// key throws no exception.
    /// </summary>
    private Dictionary<GlobalStatisticsTopEnum, List<Models.DTOs.GlobalStatistics.MafiaPlayerMetricInfoDto>>? GetRandomPlayersForMetric(string metricKey)
    {
        if (PercentileRankRandomPlayers is null)
            return null;

        return PercentileRankRandomPlayers.TryGetValue(metricKey, out var data) ? data : null;
    }

    private bool HasValidEloRating(EloRatingByTournamentDto? rating)
    {
        return rating is not null && rating is not NullEloRatingByTournamentDto;
    }

    /// <summary>
    /// DateEnd wins over Date when both are set, and an empty string stands in when neither is set.
    /// </summary>
    private string GetMaxEloDate()
    {
        if (MaxGlobalEloRating?.Tournament == null)
            return string.Empty;

        var date = MaxGlobalEloRating.Tournament.DateEnd ?? MaxGlobalEloRating.Tournament.Date;
        return date?.ToString("dd.MM.yyyy") ?? string.Empty;
    }

    private string GetMaxEloTournamentName()
    {
        // A missing rating or tournament yields an empty name, as in GetMaxEloDate.
        return MaxGlobalEloRating?.Tournament?.Name ?? string.Empty;
    }
}

/*
 * Builds one VerticalStatComparisonComponent<TNumber> into the caller's render tree, so TNumber
 * comes from the caller's own generic argument and is not inferred from markup. The single method
 * opens the component frame, adds twenty parameters, each under the sequence number handed in for
 * it, and then closes the frame. Because the numbers come from the caller, the frames keep the
 * same sequence numbers on every render, which Blazor's diff relies on to match old frames to new
 * ones. The where clause limits TNumber to value types that are convertible, comparable and
 * equatable.
 */
namespace __Blazor.CalnoLix.WebUI.Components.PlayerStatistics.New.Roles.CitizenRoleStatisticsComponent
{
    using global::CalnoLix.Models;
    using global::CalnoLix.Models.DTOs.GlobalStatistics;
    using global::CalnoLix.Models.DTOs.PlayerStatistics;
    using global::CalnoLix.WebUI.Components.PlayerStatistics.New.Common;
    using global::Microsoft.AspNetCore.Components.Rendering;

    /// <summary>
    /// Opens the citizen win-rate VerticalStatComparisonComponent with TNumber fixed by the caller;
    /// argument order matches the call.
    /// </summary>
    internal static class TypeInference
    {
        /// <summary>
        /// The win-rate row with its history button: the drawer arguments (player, metric, role,
        /// filters, chart colour, sample players and their key) follow the value, then the
        /// "wins of games" tooltip, title, title class, suffix and the link to the games search.
        /// </summary>
        public static void CreateVerticalStatComparisonComponent_0<TNumber>(
            RenderTreeBuilder builder, int seq,
            int globalStatsSeq, global::System.Collections.Generic.Dictionary<GlobalStatisticsTopEnum, TNumber>? globalStats,
            int valueSeq, TNumber value,
            int displayValueSelectorSeq, global::System.Func<TNumber, string>? displayValueSelector,
            int showHistoryButtonSeq, bool showHistoryButton,
            int playerIdSeq, int? playerId,
            int metricTypeSeq, PlayerMetricTypeEnum? metricType,
            int roleSeq, MafiaRolesEnum? role,
            int organizationsSeq, MafiaOrganizations[]? organizations,
            int dateFromSeq, global::System.DateTime? dateFrom,
            int dateToSeq, global::System.DateTime? dateTo,
            int onlineSeq, bool? online,
            int gamesStatusesSeq, GamesStatus[]? gamesStatuses,
            int chartColorSeq, string? chartColor,
            int percentileRankRandomPlayersSeq, global::System.Collections.Generic.Dictionary<string, global::System.Collections.Generic.Dictionary<GlobalStatisticsTopEnum, global::System.Collections.Generic.List<MafiaPlayerMetricInfoDto>>>? percentileRankRandomPlayers,
            int percentileRankRandomPlayersKeySeq, string? percentileRankRandomPlayersKey,
            int valueTooltipSeq, string? valueTooltip,
            int titleSeq, string title,
            int titleClassSeq, string titleClass,
            int suffixSeq, string? suffix,
            int valueLinkSeq, string? valueLink)
            where TNumber : struct, global::System.IConvertible, global::System.IComparable, global::System.IComparable<TNumber>, global::System.IEquatable<TNumber>
        {
            // The parameters added after this call attach to this frame only while it is open, so
            // all twenty calls must come before CloseComponent.
            builder.OpenComponent<VerticalStatComparisonComponent<TNumber>>(seq);
            // The name strings are matched to the component's parameter properties at runtime, not
            // at compile time, so renaming a property also means changing its string here.
            builder.AddComponentParameter(globalStatsSeq, "GlobalStats", globalStats);
            // Value is a struct of type TNumber, so it is boxed when it is passed as the object
            // argument.
            builder.AddComponentParameter(valueSeq, "Value", value);
            builder.AddComponentParameter(displayValueSelectorSeq, "DisplayValueSelector", displayValueSelector);
            builder.AddComponentParameter(showHistoryButtonSeq, "ShowHistoryButton", showHistoryButton);
            // PlayerId through PercentileRankRandomPlayersKey are passed as given, nulls included;
            // nothing here checks or replaces them.
            builder.AddComponentParameter(playerIdSeq, "PlayerId", playerId);
            builder.AddComponentParameter(metricTypeSeq, "MetricType", metricType);
            builder.AddComponentParameter(roleSeq, "Role", role);
            builder.AddComponentParameter(organizationsSeq, "Organizations", organizations);
            builder.AddComponentParameter(dateFromSeq, "DateFrom", dateFrom);
            builder.AddComponentParameter(dateToSeq, "DateTo", dateTo);
            builder.AddComponentParameter(onlineSeq, "Online", online);
            builder.AddComponentParameter(gamesStatusesSeq, "GamesStatuses", gamesStatuses);
            builder.AddComponentParameter(chartColorSeq, "ChartColor", chartColor);
            builder.AddComponentParameter(percentileRankRandomPlayersSeq, "PercentileRankRandomPlayers", percentileRankRandomPlayers);
            builder.AddComponentParameter(percentileRankRandomPlayersKeySeq, "PercentileRankRandomPlayersKey", percentileRankRandomPlayersKey);
            builder.AddComponentParameter(valueTooltipSeq, "ValueTooltip", valueTooltip);
            builder.AddComponentParameter(titleSeq, "Title", title);
            builder.AddComponentParameter(titleClassSeq, "TitleClass", titleClass);
            builder.AddComponentParameter(suffixSeq, "Suffix", suffix);
            builder.AddComponentParameter(valueLinkSeq, "ValueLink", valueLink);
            // Closing ends the component frame; without this call the caller's later frames would
            // nest inside this component.
            builder.CloseComponent();
        }
    }
}

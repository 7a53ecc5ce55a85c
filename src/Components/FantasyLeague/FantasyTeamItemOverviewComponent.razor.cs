/*
 * Summarises one fantasy team for display by reading the Team parameter each time a helper is
 * called. Place, artifact and advisor points are summed over members and formatted to two
 * decimals, and tournament, game and trigger counts are summed as integers; all six go into one
 * stat list. Parallel arrays of member points and names, plus a two-value place-versus-artifact
 * split, feed the charts. Every helper returns zeros or empty arrays when Team is absent. Chart
 * options fall back to defaults when not supplied.
 */
using CalnoLix.WebUI.Components.FantasyLeague.Models;
using Microsoft.AspNetCore.Components;
using System.Globalization;

namespace CalnoLix.WebUI.Components.FantasyLeague;

public partial class FantasyTeamItemOverviewComponent
{
    [Parameter]
    public TeamDisplayItem? Team { get; set; }

    [Parameter]
    public MudBlazor.ChartOptions? PieChartOptions { get; set; }

    [Parameter]
    public MudBlazor.ChartOptions? PlayerVsArtifactChartOptions { get; set; }

    /// <summary>
    /// With no members this returns "0.00", the same text an empty sum would give. Members with 1.5
    /// and 2.25 give "3.75".
    /// </summary>
    private string GetTeamPlacePoints()
    {
        if (Team is null || Team.Members.Count == 0)
        {
            return FormatPoints(0m);
        }

        var sum = Team.Members.Sum(member => member.PlacePoints);
        return FormatPoints(sum);
    }

    private string GetTeamArtifactPoints()
    {
        if (Team is null || Team.Members.Count == 0)
        {
            return FormatPoints(0m);
        }

        var sum = Team.Members.Sum(member => member.ArtifactPoints);
        return FormatPoints(sum);
    }

    /// <summary>
    /// A null Team yields no stats at all, not six zero entries. The array order fixes the order in
    /// which stats are shown.
    /// </summary>
    private IEnumerable<OverviewStat> GetOverviewStats()
    {
        if (Team is null)
        {
            return [];
        }

        return new[]
        {
            new OverviewStat(GetTeamPlacePoints(), "За таблицу", "metric-value--table"),
            new OverviewStat(GetTeamArtifactPoints(), "За артефакты", "metric-value--artifact"),
            new OverviewStat(GetTeamAdvisorPoints(), "За советника", "metric-value--advisor"),
            new OverviewStat(GetTotalTournaments().ToString(CultureInfo.InvariantCulture), "Турниров", "metric-value"),
            new OverviewStat(GetTotalGames().ToString(CultureInfo.InvariantCulture), "Игр", "metric-value"),
            new OverviewStat(GetTotalArtifactTriggers().ToString(CultureInfo.InvariantCulture), "Событий", "metric-value")
        };
    }

    private string GetTeamAdvisorPoints()
    {
        if (Team is null || Team.Members.Count == 0)
        {
            return FormatPoints(0m);
        }

        var sum = Team.Members.Sum(member => member.AdvisorPoints);
        return FormatPoints(sum);
    }

    /// <summary>
    /// Only a null Members list is guarded here; an empty list sums to 0 anyway.
    /// </summary>
    private int GetTotalTournaments()
    {
        if (Team?.Members is null)
        {
            return 0;
        }

        return Team.Members.Sum(member => member.Tournaments);
    }

    private int GetTotalGames()
    {
        if (Team?.Members is null)
        {
            return 0;
        }

        return Team.Members.Sum(member => member.Games);
    }

    private int GetTotalArtifactTriggers()
    {
        if (Team?.Members is null)
        {
            return 0;
        }

        return Team.Members.Sum(member => member.ArtifactTriggers);
    }

    /// <summary>
    /// Points and names are projected from the same Members sequence in the same order, so index i
    /// in both arrays refers to the same member.
    /// </summary>
    private double[] GetPlayerPointsData()
    {
        if (Team?.Members is null)
        {
            return [];
        }

        return Team.Members.Select(member => (double)member.Points).ToArray();
    }

    private string[] GetPlayerNamesData()
    {
        if (Team?.Members is null)
        {
            return [];
        }

        return Team.Members.Select(member => member.PlayerCard.PlayerInfo.Name ?? string.Empty).ToArray();
    }

    private double[] GetPlayerVsArtifactPointsData()
    {
        if (Team?.Members is null)
        {
            return [];
        }

        // Place 30 and artifact 10 give [30, 10], in the same order as the labels below.
        var playerPoints = Team.Members.Sum(member => (double)member.PlacePoints);
        var artifactPoints = Team.Members.Sum(member => (double)member.ArtifactPoints);

        return [playerPoints, artifactPoints];
    }

    private string[] GetPlayerVsArtifactLabels() => ["Турнирные результаты", "Артефакты"];

    /// <summary>
    /// A new default options object is created on every call while the parameter is null.
    /// </summary>
    private MudBlazor.ChartOptions GetPieChartOptions() => PieChartOptions ?? new MudBlazor.ChartOptions();

    private MudBlazor.ChartOptions GetPlayerVsArtifactOptions() => PlayerVsArtifactChartOptions ?? new MudBlazor.ChartOptions();

    /// <summary>
    /// Invariant culture keeps a dot separator whatever the user's locale, so 3.456 becomes "3.46".
    /// </summary>
    private string FormatPoints(decimal value) => value.ToString("F2", CultureInfo.InvariantCulture);

    private sealed record OverviewStat(string Value, string Description, string Class);
}

/*
 * Shows how a player's tournament records split across organizations, as two polar-area charts
 * (games and tournaments) under a shared legend. Each parameter set groups the records by
 * organization once. It then turns them into per-organization game totals and tournament counts,
 * stored as Player lists. BuildRenderTree passes these lists, with a fixed color list, to the
 * legend and both charts. A null record list gives an empty grouping and therefore empty charts.
 */
using CalnoLix.DAL.DboModels.DboCustomResults;
using CalnoLix.Models;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CalnoLix.WebUI.Components.PlayerStatistics.GeneralInfo;

public class PerOrgGamesTournamentsInfoComponent : ComponentBase
{
    [Parameter]   
    public List<PlayerTournamentStatisticsDto>? TournamentsStatistics { get; set; }

    /// <summary>
    /// Recomputed on every access, so callers should read it once. A null parameter falls back to
    /// an empty dictionary instead of throwing.
    /// </summary>
    private Dictionary<MafiaOrganizations, List<PlayerTournamentStatisticsDto>> TournamentStatsByOrg =>
        TournamentsStatistics?.GroupBy(t => t.Organization)
                              .ToDictionary(g => g.Key, g => g.ToList()) ?? [];

    /// <summary>
    /// A fixed hex color for each organization. The charts receive all seven values, not only those
    /// for organizations present in the data.
    /// </summary>
    private readonly Dictionary<MafiaOrganizations, string> orgColorMapping = new()
    {
        { MafiaOrganizations.ClassicMafia, "#FF4081" },
        { MafiaOrganizations.Prime, "#594AE2" },
        { MafiaOrganizations.EvolutionGaming, "#FF9800" },
        { MafiaOrganizations.RedRhino, "#2196F3" },
        { MafiaOrganizations.GriefMafiaLounge, "#2f6fed" },
        { MafiaOrganizations.VagabondZ, "#575757" },
        { MafiaOrganizations.Valesia, "#008000" }
    };

    /// <summary>
    /// Builds a new list from the mapping's values every time it is read, including each read
    /// during rendering.
    /// </summary>
    private List<string> colorsForOrgsCharts => orgColorMapping.Values.ToList();
    /// <summary>
    /// Replaced as a whole by InitializeStatistics on every parameter set, and also the legend's
    /// item source.
    /// </summary>
    private List<Player> gamesPerOrgRatings = [];
    private List<Player> tournamentsPerOrgRatings = [];

    /// <summary>
    /// An outer grid holds a full-width header item (title, legend, divider) and a full-width item
    /// whose inner grid carries two half-width polar charts. Sequence numbers are fixed literals so
    /// Blazor's diffing can match frames between renders. Each must stay unique and constant for
    /// its source position.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudGrid>(0);
        builder.AddComponentParameter(1, "Spacing", 0);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(outerGrid =>
        {
            outerGrid.OpenComponent<MudItem>(3);
            outerGrid.AddComponentParameter(4, "xs", 12);
            outerGrid.AddAttribute(5, "ChildContent", (RenderFragment)(headerItem =>
            {
                headerItem.OpenComponent<MudText>(6);
                headerItem.AddComponentParameter(7, "Typo", Typo.subtitle1);
                headerItem.AddComponentParameter(8, "Style", "font-weight: bold;");
                headerItem.AddComponentParameter(9, "Align", Align.Center);
                headerItem.AddComponentParameter(10, "Class", "mb-1");
                headerItem.AddAttribute(11, "ChildContent", (RenderFragment)(text =>
                {
                    text.AddMarkupContent(12, "Распределение Игр\\Турниров по организациям");
                }));
                headerItem.CloseComponent();
                headerItem.AddMarkupContent(13, "\n        ");
                // The legend takes its items from the games list only, so an organization whose
                // games sum to zero is absent from it while still counted in the tournaments
                // chart.
                headerItem.OpenComponent<Shared.CLeaderboardComponents.ChartLegendComponent<Player>>(14);
                headerItem.AddComponentParameter(15, "Items", gamesPerOrgRatings);
                headerItem.AddComponentParameter(16, "SeriesColors", colorsForOrgsCharts);
                headerItem.AddComponentParameter(17, "NameProperty", new Func<Player, string>(item => item.Name));
                headerItem.CloseComponent();
                headerItem.AddMarkupContent(18, "\n        ");
                headerItem.OpenComponent<MudDivider>(19);
                headerItem.AddComponentParameter(20, "Class", "my-4");
                headerItem.CloseComponent();
            }));
            outerGrid.CloseComponent();
            outerGrid.AddMarkupContent(21, "\n    ");
            outerGrid.OpenComponent<MudItem>(22);
            outerGrid.AddComponentParameter(23, "xs", 12);
            outerGrid.AddAttribute(24, "ChildContent", (RenderFragment)(chartsItem =>
            {
                chartsItem.OpenComponent<MudGrid>(25);
                chartsItem.AddComponentParameter(26, "Spacing", 0);
                chartsItem.AddAttribute(27, "ChildContent", (RenderFragment)(chartsGrid =>
                {
                    chartsGrid.OpenComponent<MudItem>(28);
                    chartsGrid.AddComponentParameter(29, "xs", 6);
                    chartsGrid.AddAttribute(30, "ChildContent", (RenderFragment)(gamesItem =>
                    {
                        gamesItem.OpenComponent<Shared.PolarAreaChartComponent<Player>>(31);
                        gamesItem.AddComponentParameter(32, "ChartTitle", "Игр");
                        gamesItem.AddComponentParameter(33, "Items", (IList<Player>)gamesPerOrgRatings);
                        gamesItem.AddComponentParameter(34, "SeriesColors", (IList<string>)colorsForOrgsCharts);
                        gamesItem.AddComponentParameter(35, "XValue", new Func<Player, string>(e => e.Name));
                        gamesItem.AddComponentParameter(36, "YValue", new Func<Player, decimal?>(e => e.Value));
                        gamesItem.CloseComponent();
                    }));
                    chartsGrid.CloseComponent();
                    chartsGrid.AddMarkupContent(37, "\n            ");
                    chartsGrid.OpenComponent<MudItem>(38);
                    chartsGrid.AddComponentParameter(39, "xs", 6);
                    chartsGrid.AddAttribute(40, "ChildContent", (RenderFragment)(tournamentsItem =>
                    {
                        tournamentsItem.OpenComponent<Shared.PolarAreaChartComponent<Player>>(41);
                        tournamentsItem.AddComponentParameter(42, "ChartTitle", "Турниров");
                        tournamentsItem.AddComponentParameter(43, "Items", (IList<Player>)tournamentsPerOrgRatings);
                        tournamentsItem.AddComponentParameter(44, "SeriesColors", (IList<string>)colorsForOrgsCharts);
                        tournamentsItem.AddComponentParameter(45, "XValue", new Func<Player, string>(e => e.Name));
                        tournamentsItem.AddComponentParameter(46, "YValue", new Func<Player, decimal?>(e => e.Value));
                        tournamentsItem.CloseComponent();
                    }));
                    chartsGrid.CloseComponent();
                }));
                chartsItem.CloseComponent();
            }));
            outerGrid.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override void OnParametersSet()
    {
        base.OnParametersSet();
        InitializeStatistics();
    }

    private void InitializeStatistics()
    {
        // The grouping is evaluated once and shared, so both calculations work from the same
        // snapshot.
        var statsByOrg = TournamentStatsByOrg;
        gamesPerOrgRatings = CalculateGamesPerOrg(statsByOrg);
        tournamentsPerOrgRatings = CalculateTournamentsPerOrg(statsByOrg);
    }

    /// <summary>
    /// Sums TotalGames across each organization's records and drops organizations whose total is
    /// zero. For example, two Prime records with 8 and 10 games give ("Prime", 18).
    /// </summary>
    private List<Player> CalculateGamesPerOrg(Dictionary<MafiaOrganizations, List<PlayerTournamentStatisticsDto>> statsByOrg)
    {
        return statsByOrg
            .Select(kv => new Player(
                GetOrgDisplayName(kv.Key),
                kv.Value.Sum(t => t.TotalGames))) // Sum total games per organization
            .Where(v => v.Value > 0)
            .ToList();
    }

    /// <summary>
    /// Counts the records per organization, treating each record as one tournament, so the same two
    /// Prime records give ("Prime", 2).
    /// </summary>
    private List<Player> CalculateTournamentsPerOrg(Dictionary<MafiaOrganizations, List<PlayerTournamentStatisticsDto>> statsByOrg)
    {
        return statsByOrg
            .Select(kv => new Player(
                GetOrgDisplayName(kv.Key),
                kv.Value.Count)) // Count tournaments per organization key
            .Where(v => v.Value > 0)
            .ToList();
    }

    /// <summary>
    /// Only EvolutionGaming is shortened, to "EG", and every other value uses its enum name
    /// unchanged.
    /// </summary>
    private string GetOrgDisplayName(MafiaOrganizations org)
    {
        return org switch
        {
            MafiaOrganizations.EvolutionGaming => "EG",
            _ => org.ToString()
        };
    }

    /// <summary>
    /// The name/value pair fed to the legend and charts. It is a distinct type from the win-rate
    /// component's Player record, even though the two have the same shape.
    /// </summary>
    public record Player(string Name, int Value);
}

/*
 * Renders one radial chart that sets a player's overall win rate against benchmark win rates for
 * each top tier. Each time parameters are set, colors are generated once (one per enum value), and
 * then the tier list and the main entry are rebuilt from the fractional inputs. BuildRenderTree
 * then passes those fields to the shared chart.
 */
using CalnoLix.Models.DTOs.GlobalStatistics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace CalnoLix.WebUI.Components.PlayerStatistics.GeneralInfo;

public class GeneralWinRateComponent : ComponentBase

{    
    [Parameter]
    public double WinRate { get; set; }
    [Parameter]
    public required Dictionary<GlobalStatisticsTopEnum, double> WinRateGlobalStatistics { get; set; }    
    [Parameter]
    public required string MainPlayerName { get; set; }
    /// <summary>
    /// Filled on the first parameter set and reused afterwards, so the colors stay the same across
    /// re-renders.
    /// </summary>
    private List<string> enumColors = [];
    private List<Player> allRolesRatings = [];
    private Player allRolesMainRating;    
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Shared.RadialChartComponent<Player>>(0);
        builder.AddComponentParameter(1, "AdditionalItems", (IList<Player>)allRolesRatings);
        builder.AddComponentParameter(2, "MainItem", allRolesMainRating);
        builder.AddComponentParameter(3, "ChartTitle", "Общий винрейт");
        builder.AddComponentParameter(4, "AdditionalColors", (IList<string>)enumColors);
        builder.AddComponentParameter(5, "ValueSuffix", "%");
        builder.AddComponentParameter(6, "XValue", new Func<Player, string>(e => e.Name));
        builder.AddComponentParameter(7, "YValue", new Func<Player, decimal?>(e => e.Value));
        builder.CloseComponent();
    }
    protected override void OnParametersSet()
    {
        base.OnParametersSet();
        InitializeColors();
        InitializeRatings();
    }
    private void InitializeColors()
    {
        var totalElements = Enum.GetValues(typeof(GlobalStatisticsTopEnum)).Cast<GlobalStatisticsTopEnum>().ToList();
        // Colors are generated only while the list is empty, and their count follows the number of
        // enum values, not the number of dictionary entries.
        if (!enumColors.Any())
        {
            enumColors = Shared.ColorGenerator.GenerateColors(totalElements.Count);
        }
    }
    private void InitializeRatings()
    {
        // Cleared in place, so the list instance already handed to the chart is refilled rather
        // than replaced.
        allRolesRatings.Clear(); 
        if (WinRateGlobalStatistics.Any())
        {
            // Sorting by the enum's underlying integer puts tiers in value order whatever order
            // the dictionary enumerates in.
            var stats = WinRateGlobalStatistics.OrderBy(v => (int)v.Key).ToList();
            for (int i = 0; i < stats.Count; i++)
            {
                var stat = stats[i];
                // The label strips "Top" from the key name, so a key named Top10 with value 0.5234
                // gives ("TOP 10%", 52). Math.Round rounds midpoints to even, so 52.5 becomes 52.
                allRolesRatings.Add(new Player($"TOP {stat.Key.ToString().Replace("Top", "")}%", (int)Math.Round(stat.Value * 100)));
            }
        }
        // Built even when the dictionary is empty, and a WinRate of 0.6 gives a main value of 60.
        allRolesMainRating = new Player(MainPlayerName, (int)Math.Round(WinRate * 100));
    }    
    public record Player(string Name, int Value);

}

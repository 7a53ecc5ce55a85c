/*
 * Renders a radial chart comparing one player's share of games with additional points against
 * global top-percentile rates. On each parameter update, OnParametersSet rebuilds the chart items
 * from the parameters, converting fractional rates to whole percentages. It also makes sure a
 * color list exists before BuildRenderTree passes everything to RadialChartComponent.
 */
using CalnoLix.Models;
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.WebUI.Components.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace CalnoLix.WebUI.Components.PlayerStatistics.GeneralInfo
{
    public class GeneralAddPointsRateComponent : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RadialChartComponent<Player>>(0);
            builder.AddComponentParameter(1, "AdditionalItems", (IList<Player>)addPointsRatings);
            builder.AddComponentParameter(2, "MainItem", addPointsMainRating);
            builder.AddComponentParameter(3, "ChartTitle", "Игр с допом");
            builder.AddComponentParameter(4, "AdditionalColors", (IList<string>)enumColors);
            builder.AddComponentParameter(5, "ValueSuffix", "%");
            builder.AddComponentParameter(6, "MainColor1", "red");
            // The chart reads each item's label and integer percentage; the int converts
            // implicitly to decimal?.
            builder.AddComponentParameter(7, "XValue", new Func<Player, string>(e => e.Name));
            builder.AddComponentParameter(8, "YValue", new Func<Player, decimal?>(e => e.Value));
            builder.CloseComponent();
        }

        /// <summary>
        /// Runs before the render that follows each parameter update, so addPointsMainRating is
        /// always assigned before BuildRenderTree reads it.
        /// </summary>
        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            InitializeColors();
            InitializeRatings();
        }
        [Parameter]
        public double AddPointsRate { get; set; }
        [Parameter]
        public required Dictionary<GlobalStatisticsTopEnum, double> GamesWithAddPointsRateGlobalStatistics { get; set; }
        [Parameter]
        public required string MainPlayerName { get; set; }

        private List<string> enumColors = [];
        private List<Player> addPointsRatings = [];
        private Player addPointsMainRating = default!;

        private void InitializeColors()
        {
            var tops = Enum.GetValues(typeof(GlobalStatisticsTopEnum)).Cast<GlobalStatisticsTopEnum>().ToList();

            // Colors are generated only once, one per GlobalStatisticsTopEnum value, so they stay
            // the same across parameter updates.
            if (enumColors.Count == 0)
            {
                enumColors = CalnoLix.WebUI.Components.Shared.ColorGenerator.GenerateColors(tops.Count);
            }
        }

        private void InitializeRatings()
        {
            // The list is cleared first so that repeated parameter sets do not pile up duplicate
            // items.
            addPointsRatings.Clear();
            if (GamesWithAddPointsRateGlobalStatistics.Count != 0)
            {
                // Sorting by the enum's integer value makes the chart order independent of the
                // dictionary's enumeration order.
                var gamesWithAddPointsRateGlobalStatisticsList = GamesWithAddPointsRateGlobalStatistics.OrderBy(v => (int)v.Key).ToList();
                for (var i = 0; i < gamesWithAddPointsRateGlobalStatisticsList.Count; i++)
                {
                    var item = gamesWithAddPointsRateGlobalStatisticsList[i];
                    // A key named Top10 would be labeled "TOP 10%". Values are fractions scaled to
                    // whole percents, so 0.456 becomes 46. Math.Round rounds midpoints to even, so
                    // 0.125 becomes 12.
                    addPointsRatings
                        .Add(new Player($"TOP {item.Key.ToString().Replace("Top", "")}%", (int)Math.Round(item.Value * 100)));
                }
            }

            // The main player's rate uses the same fraction-to-percent scaling as the global
            // items.
            addPointsMainRating = new(MainPlayerName, (int)Math.Round(AddPointsRate * 100));
        }

        /// <summary>
        /// Name and value pair consumed by the chart's XValue and YValue selectors.
        /// </summary>
        public record Player(string Name, int Value);
    }
}

/*
 * Renders a player's performance in large tournaments as two radial charts: the player's average
 * relative place, and how often the player finishes in the top three. Each is drawn against
 * reference values from global statistics. On every parameter set, OnParametersSet fills shared
 * color and rating lists and two main-player values. BuildRenderTree then passes these to
 * BuildChart, which builds one chart fragment per metric. A color list is generated once per
 * component instance and matched to each set of global entries by position, in ascending enum
 * order.
 */
using CalnoLix.Models;
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.WebUI.Components.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CalnoLix.WebUI.Components.PlayerStatistics.GeneralInfo
{
    public class GeneralTournamentsPerformanceInfoComponent : ComponentBase
    {
        private const string InfoIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M11 7h2v2h-2zm0 4h2v6h-2zm1-9C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm0 18c-4.41 0-8-3.59-8-8s3.59-8 8-8 8 3.59 8 8-3.59 8-8 8z\"/>";

        /// <summary>
        /// Global reference values keyed by group, as fractions; they are multiplied by 100 before
        /// display.
        /// </summary>
        [Parameter]
        public Dictionary<GlobalStatisticsTopEnum, double> AverageRelativePlaceGlobalStatistics { get; set; }
        [Parameter]
        public Dictionary<GlobalStatisticsTopEnum, double> Top3PlaceGlobalStatistics { get; set; }
        [Parameter]
        public List<DAL.DboModels.DboCustomResults.PlayerTournamentStatisticsDto> TournamentsStatistics { get; set; }
        [Parameter]
        public required string MainPlayerName { get; set; }

        /// <summary>
        /// Filled once from the number of GlobalStatisticsTopEnum values and then reused across
        /// parameter changes, so each ordered position keeps the same color on every render.
        /// </summary>
        private List<string> enumColors = new();
        /// <summary>
        /// These lists are cleared and refilled in place rather than replaced, so the references
        /// captured by BuildChart stay the same list instances.
        /// </summary>
        private List<Player> averagePlaceRatings = new();
        private List<string> averagePlaceColors = new();
        private Player mainAveragePlaceRating;
        private List<Player> top3Ratings = new();
        private List<string> top3Colors = new();
        private Player mainTop3Rating;

        /// <summary>
        /// Sequence numbers are fixed literals so the Blazor diff can match frames between renders;
        /// keep each one unique within its builder when editing.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudGrid>(0);
            builder.AddComponentParameter(1, "Spacing", 0);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(gridBuilder =>
            {
                gridBuilder.OpenComponent<MudItem>(3);
                gridBuilder.AddComponentParameter(4, "xs", 12);
                gridBuilder.AddAttribute(5, "ChildContent", (RenderFragment)(headerBuilder =>
                {
                    headerBuilder.OpenComponent<MudStack>(6);
                    headerBuilder.AddComponentParameter(7, "Row", true);
                    headerBuilder.AddComponentParameter(8, "Justify", (Justify?)Justify.Center);
                    headerBuilder.AddAttribute(9, "ChildContent", (RenderFragment)(stackBuilder =>
                    {
                        stackBuilder.OpenComponent<MudText>(10);
                        stackBuilder.AddComponentParameter(11, "Typo", Typo.subtitle1);
                        stackBuilder.AddComponentParameter(12, "Style", "font-weight: bold;");
                        stackBuilder.AddComponentParameter(13, "Align", Align.Center);
                        stackBuilder.AddComponentParameter(14, "Class", "mb-1");
                        stackBuilder.AddAttribute(15, "ChildContent", (RenderFragment)(textBuilder =>
                            textBuilder.AddMarkupContent(16, "Средняя эффективность на турнирах 30+")));
                        stackBuilder.CloseComponent();

                        stackBuilder.OpenComponent<MudTooltip>(18);
                        stackBuilder.AddAttribute(19, "TooltipContent", (RenderFragment)(tooltipBuilder =>
                            tooltipBuilder.AddMarkupContent(20, "<div>\n                        Если турнир на 100 человек, у игрока на 1ом месте будет 1%, на 5ом - 5%.<br>\n                        Если турнир на 50 человек, у игрока на 1ом месте будет 2%, на 5ом - 10%.<br>\n                        Если турнир на 30 человек, у игрока на 1ом месте будет 3.33%, на 5ом - 16.66%.\n                    </div>")));
                        stackBuilder.AddAttribute(21, "ChildContent", (RenderFragment)(iconBuilder =>
                        {
                            iconBuilder.OpenComponent<MudIconButton>(22);
                            iconBuilder.AddComponentParameter(23, "Icon", InfoIcon);
                            iconBuilder.AddComponentParameter(24, "Size", Size.Small);
                            iconBuilder.CloseComponent();
                        }));
                        stackBuilder.CloseComponent();
                    }));
                    headerBuilder.CloseComponent();

                    headerBuilder.OpenComponent<MudDivider>(26);
                    headerBuilder.AddComponentParameter(27, "Class", "my-1");
                    headerBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();

                gridBuilder.OpenComponent<MudItem>(29);
                gridBuilder.AddComponentParameter(30, "xs", 12);
                gridBuilder.AddAttribute(31, "ChildContent", (RenderFragment)(chartsBuilder =>
                {
                    chartsBuilder.OpenComponent<MudGrid>(32);
                    chartsBuilder.AddComponentParameter(33, "Spacing", 0);
                    chartsBuilder.AddAttribute(34, "ChildContent", (RenderFragment)(itemsBuilder =>
                    {
                        itemsBuilder.OpenComponent<MudItem>(35);
                        itemsBuilder.AddComponentParameter(36, "xs", 6);
                        // Both charts get fragments built from the fields as they stand after
                        // OnParametersSet has run.
                        itemsBuilder.AddAttribute(37, "ChildContent", BuildChart(mainAveragePlaceRating, averagePlaceRatings, averagePlaceColors, "Среднее место"));
                        itemsBuilder.CloseComponent();

                        itemsBuilder.OpenComponent<MudItem>(47);
                        itemsBuilder.AddComponentParameter(48, "xs", 6);
                        itemsBuilder.AddAttribute(49, "ChildContent", BuildChart(mainTop3Rating, top3Ratings, top3Colors, "Процент попадания в ТОП 3"));
                        itemsBuilder.CloseComponent();
                    }));
                    chartsBuilder.CloseComponent();
                }));
                gridBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Returns a deferred fragment that runs when the item is rendered; when mainItem is null
        /// it emits nothing, leaving the grid cell empty.
        /// </summary>
        private static RenderFragment BuildChart(Player mainItem, List<Player> items, List<string> colors, string title)
        {
            return chartBuilder =>
            {
                if (mainItem != null)
                {
                    // Each RenderFragment gets its own builder, so sequence numbering restarts at
                    // 0 here without clashing with the outer tree.
                    chartBuilder.OpenComponent<RadialChartComponent<Player>>(0);
                    chartBuilder.AddComponentParameter(1, "AdditionalItems", (IList<Player>)items);
                    chartBuilder.AddComponentParameter(2, "MainItem", mainItem);
                    chartBuilder.AddComponentParameter(3, "ChartTitle", title);
                    chartBuilder.AddComponentParameter(4, "AdditionalColors", (IList<string>)colors);
                    chartBuilder.AddComponentParameter(5, "ValueSuffix", "%");
                    chartBuilder.AddComponentParameter(6, "XValue", new Func<Player, string>(e => e.Name));
                    // Value is an int, so it is widened implicitly to decimal? for the chart's Y
                    // axis.
                    chartBuilder.AddComponentParameter(7, "YValue", new Func<Player, decimal?>(e => e.Value));
                    chartBuilder.CloseComponent();
                }
            };
        }

        /// <summary>
        /// Colors must be initialized before both rating builders, because those builders index
        /// enumColors by position.
        /// </summary>
        protected override void OnParametersSet()
        {
            base.OnParametersSet();

            InitializeColors();
            InitializeAveragePlaceStatistics();
            InitializeTop3Statistics();
        }

        private void InitializeColors()
        {
            var enumValues = Enum.GetValues(typeof(GlobalStatisticsTopEnum))
                .Cast<GlobalStatisticsTopEnum>()
                .ToList();

            // The guard keeps colors stable, so a parameter update does not generate a new
            // palette.
            if (!enumColors.Any())
            {
                enumColors = ColorGenerator.GenerateColors(enumValues.Count);
            }
        }

        private void InitializeAveragePlaceStatistics()
        {
            InitializeAveragePlaceRatings();
            CalculatePlayerAveragePlace();
        }

        private void InitializeAveragePlaceRatings()
        {
            averagePlaceRatings.Clear();
            averagePlaceColors.Clear();

            // A null or empty dictionary leaves both lists empty, so the chart then shows only the
            // main item.
            if (AverageRelativePlaceGlobalStatistics?.Any() == true)
            {
                // Sorting by the enum's integer value pairs the i-th entry with enumColors[i]. As
                // long as the keys are defined enum members, i stays below the color count.
                var orderedStats = AverageRelativePlaceGlobalStatistics
                    .OrderBy(v => (int)v.Key)
                    .ToList();

                for (int i = 0; i < orderedStats.Count; i++)
                {
                    var item = orderedStats[i];
                    // Label drops "Top" from the member name, so a member named Top10 becomes "TOP
                    // 10%". A stored value of 0.1234 is shown as 12.
                    averagePlaceRatings.Add(new Player($"TOP {item.Key.ToString().Replace("Top", "")}%", (int)Math.Round(item.Value * 100)));
                    averagePlaceColors.Add(enumColors[i]);
                }
            }
        }

        private void CalculatePlayerAveragePlace()
        {
            double averagePlace = 0;

            // Rows flagged Ignore = true and tournaments that fail IsLargeTournament are skipped.
            // With no qualifying row, the average stays 0.
            if (TournamentsStatistics?.Any(v => v.Ignore != true && v.IsLargeTournament()) == true)
            {
                // Relative place is the finishing place as a percentage of the field, averaged per
                // tournament. For example, 5th of 50 gives 10 and 1st of 20 gives 5, so the
                // average is 7.5, which rounds to 8.
                averagePlace = TournamentsStatistics
                    .Where(v => v.Ignore != true && v.IsLargeTournament())
                    .Average(v => 100.0 * v.Place / v.PlayersCount);
            }

            // Rebuilt on every parameter set, so after OnParametersSet this field is non-null and
            // BuildChart renders the chart.
            mainAveragePlaceRating = new Player(MainPlayerName, (int)Math.Round(averagePlace));
        }

        private void InitializeTop3Statistics()
        {
            InitializeTop3Ratings();
            CalculatePlayerTop3Percentage();
        }

        /// <summary>
        /// Mirrors InitializeAveragePlaceRatings for the top-three statistics, using the same key
        /// ordering and color pairing.
        /// </summary>
        private void InitializeTop3Ratings()
        {
            top3Ratings.Clear();
            top3Colors.Clear();

            if (Top3PlaceGlobalStatistics?.Any() == true)
            {
                var orderedStats = Top3PlaceGlobalStatistics
                    .OrderBy(v => (int)v.Key)
                    .ToList();

                for (int i = 0; i < orderedStats.Count; i++)
                {
                    var item = orderedStats[i];
                    top3Ratings.Add(new Player($"TOP {item.Key.ToString().Replace("Top", "")}%", (int)Math.Round(item.Value * 100)));
                    top3Colors.Add(enumColors[i]);
                }
            }
        }

        /// <summary>
        /// Uses the same filter as CalculatePlayerAveragePlace, so both charts describe the same
        /// set of tournaments.
        /// </summary>
        private void CalculatePlayerTop3Percentage()
        {
            double top3 = 0;

            if (TournamentsStatistics?.Any(v => v.Ignore != true && v.IsLargeTournament()) == true)
            {
                var largeTournamentsCount = TournamentsStatistics
                    .Count(v => v.Ignore != true && v.IsLargeTournament());

                if (largeTournamentsCount > 0)
                {
                    // This is the share of qualifying tournaments where Place is at most 3. For
                    // example, 2 such finishes out of 8 tournaments give 2 * 100.0 / 8 = 25.
                    top3 = TournamentsStatistics
                        .Where(v => v.Ignore != true && v.IsLargeTournament())
                        .Count(v => v.Place <= 3) * 100.0 / largeTournamentsCount;
                }
            }

            // With no qualifying tournaments the value stays 0, so the player still appears on the
            // chart at 0%.
            mainTop3Rating = new Player(MainPlayerName, (int)Math.Round(top3));
        }

        /// <summary>
        /// Chart data point: Name becomes the X value and Value, a rounded percentage, becomes the
        /// Y value.
        /// </summary>
        public record Player(string Name, int Value);
    }
}

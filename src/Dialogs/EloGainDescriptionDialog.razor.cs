/*
 * Renders a MudBlazor dialog that explains how one player's ELO changed in one tournament,
 * building the whole UI by hand with RenderTreeBuilder. OnInitializedAsync queries the
 * tournament's participant ratings for the same ELO type and region and normalizes them into an
 * effective participant list. It then turns each participant into a pairwise description holding
 * the opponent's ELO, place, gain and weight. That result is stored in Descriptions, the one piece
 * of state every render method reads; while it is null the content shows a spinner and the actions
 * area is empty. Once loaded, the content draws a per-place gain chart, a formula legend and one
 * formula row per opponent, and the actions show signed totals that add up to the stored ELO
 * difference.
 */
using CalnoLix.EloFormulas;
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.Queries.Elo;
using CalnoLix.Models.QueryResults;
using CalnoLix.WebUI.Components;
using CalnoLix.WebUI.Components.FantasyLeague;
using CalnoLix.WebUI.Components.Players;
using CalnoLix.WebUI.Pages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using CalnoLix.WebUI.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Threading.Tasks;
using CalnoLix.Utils;

namespace CalnoLix.WebUI.Dialogs;

/// <summary>
/// CurrentBreakpoint, used throughout to switch typography, chip sizes and label suffixes between
/// narrow and Sm-or-wider layouts, is inherited from BaseViewComponent rather than declared in this
/// class.
/// </summary>
public class EloGainDescriptionDialog : BaseViewComponent
{
    /// <summary>
    /// These six chart constants define the SVG coordinate system. The plot area they leave runs
    /// from x 14 to 346 (width 332) and from y 12 to 132 (height 120). The overlay percentages are
    /// computed against the same width and height, so they must stay equal to the literal viewBox
    /// attribute written in BuildPlaceGainChart, or the HTML hotspots will drift off the SVG
    /// points.
    /// </summary>
    private static readonly decimal PlaceGainChartViewBoxWidth = 360m;
    private static readonly decimal PlaceGainChartViewBoxHeight = 154m;
    private static readonly decimal PlaceGainChartPaddingTop = 12m;
    private static readonly decimal PlaceGainChartPaddingRight = 14m;
    private static readonly decimal PlaceGainChartPaddingBottom = 22m;
    private static readonly decimal PlaceGainChartPaddingLeft = 14m;
    /// <summary>
    /// Immutable snapshot built once in OnInitializedAsync. MainPlayerEloBefore and MainPlayerPlace
    /// come from the effective list and are 0 when the main player is not in it. The effective and
    /// original counts are kept side by side only so HasEffectivePlayersCountNotice can tell
    /// whether normalization changed anything.
    /// </summary>
    public class EloGainDescriptions(List<EloDifferenceDescription> descriptions,
        decimal mainPlayerEloBefore, int mainPlayerPlace, int effectivePlayersCount,
        int originalPlayersCount, int originalDistinctPlaces, int originalMaxPlace)
    {
        public List<EloDifferenceDescription> Descriptions { get; } = descriptions;
        public decimal MainPlayerEloBefore { get; } = mainPlayerEloBefore;
        public int MainPlayerPlace { get; } = mainPlayerPlace;
        public int EffectivePlayersCount { get; } = effectivePlayersCount;
        public int OriginalPlayersCount { get; } = originalPlayersCount;
        public int OriginalDistinctPlaces { get; } = originalDistinctPlaces;
        public int OriginalMaxPlace { get; } = originalMaxPlace;
    }

    /// <summary>
    /// One pairing between the main player and one participant. The list also contains the main
    /// player's own entry, so every total, chart item and gain cell filters it out by PlayerId.
    /// Weight defaults to 1 and is only computed from places for ELO 2 types.
    /// </summary>
    public class EloDifferenceDescription(MafiaPlayerInfoDto opponentPlayer,
        decimal opponentEloBefore, int opponentPlace, decimal gain, decimal weight = 1.0m)
    {
        public MafiaPlayerInfoDto OpponentPlayer { get; } = opponentPlayer;
        public decimal OpponentEloBefore { get; } = opponentEloBefore;
        public int OpponentPlace { get; } = opponentPlace;
        public decimal Gain { get; } = gain;
        public decimal Weight { get; } = weight;
    }

    /// <summary>
    /// One chart point per distinct opponent place. Gain is the sum over all opponents sharing that
    /// place, and OpponentsCount is how many tied there. Donors holds the same opponents
    /// individually for the popover.
    /// </summary>
    public class PlaceGainChartItem(int place, decimal gain, int opponentsCount, List<PlaceGainChartDonorItem> donors)
    {
        public int Place { get; } = place;
        public decimal Gain { get; } = gain;
        public int OpponentsCount { get; } = opponentsCount;
        public List<PlaceGainChartDonorItem> Donors { get; } = donors;
    }

    /// <summary>
    /// Per-opponent breakdown shown inside a chart point's popover; it copies the fields it needs
    /// from EloDifferenceDescription, taking the name from the opponent's player info.
    /// </summary>
    public class PlaceGainChartDonorItem(string playerName, decimal gain, decimal opponentEloBefore, int opponentPlace, decimal weight)
    {
        public string PlayerName { get; } = playerName;
        public decimal Gain { get; } = gain;
        public decimal OpponentEloBefore { get; } = opponentEloBefore;
        public int OpponentPlace { get; } = opponentPlace;
        public decimal Weight { get; } = weight;
    }

    /// <summary>
    /// Cascaded by the MudBlazor dialog service; its Close call is what the title's close button
    /// invokes.
    /// </summary>
    [CascadingParameter] public required IMudDialogInstance MudDialog { get; set; }
    /// <summary>
    /// Supplies the tournament, player, ELO type, region and the stored EloBefore, EloAfter and
    /// EloDiff. It also provides the fallback place and player count shown before the participant
    /// query finishes.
    /// </summary>
    [Parameter] public required EloRatingByTournamentDto MainPlayerTournamentRating { get; set; }

    /// <summary>
    /// Falls back to NullPlayerDto so the many PlayerId comparisons below never dereference a null
    /// PlayerInfo.
    /// </summary>
    private MafiaPlayerInfoDto MainPlayer => MainPlayerTournamentRating.PlayerInfo ?? MafiaPlayerInfoDto.NullPlayerDto;
    private MafiaTournamentDto Tournament => MainPlayerTournamentRating.Tournament;
    private MafiaEloType EloType => MainPlayerTournamentRating.EloType;
    /// <summary>
    /// Switches every weight-related piece of UI: the legend chips, the standalone weight row, the
    /// multiplier in each formula and the ELO 2.0 header in popovers.
    /// </summary>
    private bool IsElo2 => EloMappings.IsElo2Type(EloType);
    /// <summary>
    /// The three Display and Original properties read the parameter until Descriptions is loaded,
    /// then the effective values, so the title shows something sensible during loading.
    /// </summary>
    private int DisplayPlayersCount => Descriptions?.EffectivePlayersCount ?? MainPlayerTournamentRating.PlayersCount;
    private int DisplayMainPlayerPlace => Descriptions?.MainPlayerPlace ?? MainPlayerTournamentRating.Place;
    private int OriginalPlayersCount => Descriptions?.OriginalPlayersCount ?? MainPlayerTournamentRating.PlayersCount;
    /// <summary>
    /// True when normalization dropped participants, or when the raw places are not one per
    /// distinct number. For example, raw places 1, 2, 2, 4 give 3 distinct places against a max of
    /// 4, so the notice appears even if the count did not change.
    /// </summary>
    private bool HasEffectivePlayersCountNotice =>
        DisplayPlayersCount != OriginalPlayersCount ||
        (Descriptions?.OriginalDistinctPlaces ?? 0) < (Descriptions?.OriginalMaxPlace ?? 0);

    /// <summary>
    /// Set once in OnInitializedAsync; stays null if the query returns nothing, leaving the loading
    /// state on screen.
    /// </summary>
    private EloGainDescriptions? Descriptions { get; set; }

    /// <summary>
    /// Excludes the main player's own row and yields 0 while nothing is loaded. Only its sign is
    /// used, to pick the green or red background of the actions panel.
    /// </summary>
    private decimal TotalEloGain => Descriptions?.Descriptions
        .Where(x => x.OpponentPlayer.PlayerId != MainPlayer.PlayerId)
        .Sum(x => x.Gain) ?? 0;

    /// <summary>
    /// Resolved by Blazor injection; the null-forgiving default only silences the compiler until
    /// injection assigns it.
    /// </summary>
    [Inject] IBrowserQueryHandler<SelectTournamentParticipantsEloQuery, SelectTournamentParticipantsEloQueryResult> SelectTournamentParticipantsEloQueryHandler { get; set; } = null!;

    /// <summary>
    /// The dialog's three slots are passed as RenderFragment delegates wrapping the methods below.
    /// MudDialog invokes them during its own render, so they read whatever Descriptions holds at
    /// that moment. Sequence numbers must stay constant per source position for Blazor's diffing to
    /// match elements correctly between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudDialog>(0);
        builder.AddComponentParameter(1, "Class", "elo-gain-description-dialog");
        builder.AddComponentParameter(2, "TitleClass", "p-2");
        builder.AddComponentParameter(3, "ActionsClass", "p-0");
        builder.AddComponentParameter(4, "ContentClass", "m-0 px-2");
        builder.AddAttribute(5, "TitleContent", (RenderFragment)BuildTitleContent);
        builder.AddAttribute(57, "DialogContent", (RenderFragment)BuildDialogContent);
        builder.AddAttribute(573, "DialogActions", (RenderFragment)BuildDialogActions);
        builder.CloseComponent();
    }

    private void BuildTitleContent(RenderTreeBuilder builder)
    {
        // The title stacks the close button, the tournament link and a row with the player count
        // chip, the avatar and the place chip.
        builder.OpenComponent<MudStack>(6);
        builder.AddComponentParameter(7, "Spacing", 1);
        builder.AddComponentParameter(8, "AlignItems", AlignItems.Center);
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(stack =>
        {
            stack.OpenComponent<MudIconButton>(10);
            stack.AddComponentParameter(11, "Icon", Icons.Material.Filled.Close);
            stack.AddComponentParameter(12, "Color", Color.Default);
            stack.AddComponentParameter(13, "Size", Size.Medium);
            // Absolute positioning pins the close button to the title's top-right corner without
            // taking space in the stack layout.
            stack.AddComponentParameter(14, "Style", "position: absolute; top: 0px; right: 0px; z-index: 1000;");
            stack.AddComponentParameter(15, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, () => MudDialog.Close()));
            stack.CloseComponent();

            stack.OpenComponent<MudLink>(17);
            stack.AddComponentParameter(18, "Underline", Underline.Always);
            stack.AddComponentParameter(19, "Typo", Typo.h6);
            stack.AddComponentParameter(20, "Href", Tournament.Url);
            stack.AddComponentParameter(21, "Target", "_Blank");
            // Side margins keep the tournament name clear of the absolutely positioned close
            // button.
            stack.AddComponentParameter(22, "Style", "margin: 0px 20px 0px 20px !important;");
            stack.AddAttribute(23, "ChildContent", (RenderFragment)(link => link.AddContent(24, Tournament.Name)));
            stack.CloseComponent();

            stack.OpenComponent<MudStack>(26);
            stack.AddComponentParameter(27, "Row", true);
            stack.AddComponentParameter(28, "AlignItems", AlignItems.Center);
            stack.AddAttribute(29, "ChildContent", (RenderFragment)(row =>
            {
                row.OpenComponent<MudChip<string>>(30);
                row.AddComponentParameter(31, "Size", Size.Medium);
                row.AddComponentParameter(32, "Color", Color.Info);
                row.AddComponentParameter(33, "Variant", Variant.Outlined);
                row.AddAttribute(34, "ChildContent", (RenderFragment)(chip =>
                {
                    chip.OpenComponent<MudIcon>(35);
                    chip.AddComponentParameter(36, "Icon", Icons.Material.Filled.Groups);
                    chip.AddComponentParameter(37, "Size", Size.Small);
                    chip.AddComponentParameter(38, "Class", "me-1");
                    chip.CloseComponent();
                    chip.AddMarkupContent(39, " ");
                    // Shows the effective count once loaded, so it can be smaller than the raw
                    // participant count mentioned in the notice.
                    chip.AddContent(40, DisplayPlayersCount);
                }));
                row.CloseComponent();

                row.OpenComponent<PlayerAvatarComponent>(42);
                row.AddComponentParameter(43, "OpponentPlayer", MainPlayer);
                row.AddComponentParameter(44, "Size", Size.Large);
                row.AddComponentParameter(45, "ShowPlayerName", true);
                row.AddComponentParameter(46, "BorderColor", "Color.Primary");
                row.AddComponentParameter(47, "TooltipText", MainPlayer.Name);
                row.CloseComponent();

                row.OpenComponent<MudTooltip>(49);
                row.AddComponentParameter(50, "Text", $"{DisplayMainPlayerPlace} место из {DisplayPlayersCount} участников");
                row.AddAttribute(51, "ChildContent", (RenderFragment)(tooltip =>
                {
                    tooltip.OpenComponent<MudChip<string>>(52);
                    tooltip.AddComponentParameter(53, "Size", Size.Medium);
                    // Colour and label for the place come from MafiaHelpers, keyed on the
                    // effective place once loaded.
                    tooltip.AddComponentParameter(54, "Style", MafiaHelpers.PlaceToStyle(DisplayMainPlayerPlace));
                    tooltip.AddAttribute(55, "ChildContent", (RenderFragment)(chip => chip.AddContent(56, MafiaHelpers.PlaceToString(DisplayMainPlayerPlace))));
                    tooltip.CloseComponent();
                }));
                row.CloseComponent();
            }));
            stack.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildDialogContent(RenderTreeBuilder builder)
    {
        // Copied into a local so the lambdas below capture one non-null reference even if the
        // property were reassigned during rendering.
        var descriptions = Descriptions;

        // Until OnInitializedAsync finishes, or permanently if the query returned no ratings, only
        // a spinner and a loading message are rendered.
        if (descriptions is null)
        {
            builder.OpenComponent<MudStack>(562);
            builder.AddComponentParameter(563, "Spacing", 2);
            builder.AddComponentParameter(564, "Justify", Justify.Center);
            builder.AddComponentParameter(565, "AlignItems", AlignItems.Center);
            builder.AddAttribute(566, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<MudProgressCircular>(567);
                stack.AddComponentParameter(568, "Indeterminate", true);
                stack.CloseComponent();
                stack.OpenComponent<MudText>(570);
                stack.AddAttribute(571, "ChildContent", (RenderFragment)(text => text.AddContent(572, "Загрузка данных о рейтинге...")));
                stack.CloseComponent();
            }));
            builder.CloseComponent();
            return;
        }

        // Sm and wider get larger type and chips; smaller screens shrink them so the fraction
        // formulas still fit in a 7-column cell.
        var fractionFontSize = CurrentBreakpoint >= Breakpoint.Sm ? Typo.body1 : Typo.body2;
        var formulaChipSize = CurrentBreakpoint >= Breakpoint.Sm ? Size.Medium : Size.Small;
        var placeChipSize = CurrentBreakpoint >= Breakpoint.Sm ? Size.Large : Size.Small;
        // Rows are listed by the place each participant finished, including the main player's own
        // row. LINQ OrderBy is stable, so tied places keep the order the query returned them in.
        var orderedDescriptions = descriptions.Descriptions.OrderBy(x => x.OpponentPlace).ToList();
        var placeGainChartItems = BuildPlaceGainChartItems();

        // Explains why the effective player count in the title may differ from the tournament's
        // raw participant count.
        if (HasEffectivePlayersCountNotice)
        {
            builder.OpenComponent<MudText>(58);
            builder.AddComponentParameter(59, "Typo", Typo.caption);
            builder.AddComponentParameter(60, "Align", Align.Center);
            builder.AddComponentParameter(61, "Class", "elo-gain-description-dialog__notice");
            builder.AddComponentParameter(62, "Style", "opacity: 0.78;");
            builder.AddAttribute(63, "ChildContent", (RenderFragment)(text =>
            {
                text.AddContent(64, "В расчёт ELO вошло ");
                text.AddContent(65, DisplayPlayersCount);
                text.AddContent(66, " из ");
                text.AddContent(67, OriginalPlayersCount);
                text.AddContent(68, " участников турнира. Замены исключаются из расчёта.");
            }));
            builder.CloseComponent();
        }

        // Items exclude the main player's own entry, so a tournament where only the main player
        // remains produces no chart at all.
        if (placeGainChartItems.Count > 0)
        {
            BuildPlaceGainChart(builder, placeGainChartItems, descriptions);
        }

        builder.OpenComponent<MudGrid>(262);
        builder.AddComponentParameter(263, "Spacing", 1);
        builder.AddAttribute(264, "ChildContent", (RenderFragment)(grid =>
        {
            // The two legend rows mirror the two formula layouts used per opponent. A loss puts
            // the player's ELO over that of an opponent ranked higher; a gain puts the ELO of an
            // opponent ranked lower over the player's.
            BuildLegendRow(grid, "mafia-row-dark p-2", Color.Error, "-",
                "ELO игрока", "ELO соперника выше в таблице",
                "rgba(244, 67, 54, 0.1)", "#f44336",
                "-ELO ", " потеряно");

            BuildLegendRow(grid, "mafia-row-light p-2", Color.Success, "+",
                "ELO соперника ниже в таблице", "ELO игрока",
                "rgba(76, 175, 80, 0.1)", "#4caf50",
                "+ELO ", " получено");

            // For ELO 2 types an extra full-width row offers a chip that opens the weight
            // explanation popover.
            if (IsElo2)
            {
                grid.OpenComponent<MudItem>(402);
                grid.AddComponentParameter(403, "xs", 12);
                grid.AddComponentParameter(404, "Class", "mafia-row-light");
                grid.AddAttribute(405, "ChildContent", (RenderFragment)(item =>
                {
                    item.OpenComponent<MudStack>(406);
                    item.AddComponentParameter(407, "AlignItems", AlignItems.Center);
                    item.AddComponentParameter(408, "Justify", Justify.Center);
                    item.AddComponentParameter(409, "Style", "height: 100%;");
                    item.AddAttribute(410, "ChildContent", (RenderFragment)(stack =>
                        BuildWeightPopover(stack, Color.Warning, "text-wrap: nowrap;", "Что такое вес?")));
                    item.CloseComponent();
                }));
                grid.CloseComponent();
            }

            foreach (var player in orderedDescriptions)
            {
                // IndexOf finds the row's position because EloDifferenceDescription is a plain
                // class compared by reference, so each instance matches only itself. Even
                // positions get the dark stripe. The lookup scans the list once per row.
                var rowClass = orderedDescriptions.IndexOf(player) % 2 == 0 ? "mafia-row-dark" : "mafia-row-light";
                grid.OpenComponent<MudItem>(426);
                grid.AddComponentParameter(427, "xs", 12);
                grid.AddComponentParameter(428, "Class", rowClass);
                grid.AddAttribute(429, "ChildContent", (RenderFragment)(item =>
                    BuildOpponentRow(item, descriptions, player, fractionFontSize, formulaChipSize, placeChipSize)));
                grid.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Draws the place contribution chart in layers: an SVG with clip rectangles, grid lines, the
    /// current player line, two clipped copies of the area fill, the gain polyline and the zero
    /// axis. An HTML overlay on top carries the scale labels, the place badge and one hover hotspot
    /// per point, and an HTML grid below labels the places. All coordinates are in viewBox units
    /// and converted to percentages for the overlay.
    /// </summary>
    private void BuildPlaceGainChart(RenderTreeBuilder builder, List<PlaceGainChartItem> placeGainChartItems, EloGainDescriptions descriptions)
    {
        // Raw extremes drive the fill bands, while the display range always includes zero. For
        // example, gains 3 and 7 give a display range of 0 to 7, so the zero axis sits on the
        // bottom edge.
        var chartMaxGain = GetPlaceGainChartMaxGain(placeGainChartItems);
        var chartMinGain = GetPlaceGainChartMinGain(placeGainChartItems);
        var chartDisplayMaxGain = GetPlaceGainChartDisplayMaxGain(chartMaxGain);
        var chartDisplayMinGain = GetPlaceGainChartDisplayMinGain(chartMinGain);
        // The place range is widened to include the main player's place, so the current player
        // line always falls within the chart.
        var chartMinPlace = GetPlaceGainChartMinPlace(placeGainChartItems);
        var chartMaxPlace = GetPlaceGainChartMaxPlace(placeGainChartItems);
        var chartZeroY = GetPlaceGainChartZeroY(chartDisplayMinGain, chartDisplayMaxGain);
        // The gain selector lets the same path builders plot other per-item values; here both use
        // the summed gain.
        var chartPath = GetPlaceGainChartPath(placeGainChartItems, chartDisplayMinGain, chartDisplayMaxGain, chartMinPlace, chartMaxPlace, v => v.Gain);
        var chartAreaPath = GetPlaceGainChartAreaPath(placeGainChartItems, chartDisplayMinGain, chartDisplayMaxGain, chartMinPlace, chartMaxPlace, chartZeroY, v => v.Gain);
        // One x-axis column per place from the minimum to the maximum inclusive; places 1 to 12
        // give 12 columns even if some places have no point.
        var chartPlaces = Enumerable.Range(chartMinPlace, chartMaxPlace - chartMinPlace + 1).ToList();
        var chartLeftX = PlaceGainChartPaddingLeft;
        var chartRightX = PlaceGainChartViewBoxWidth - PlaceGainChartPaddingRight;
        var chartTopY = PlaceGainChartPaddingTop;
        var chartBottomY = PlaceGainChartViewBoxHeight - PlaceGainChartPaddingBottom;
        var chartPlotWidth = chartRightX - chartLeftX;
        var chartPlotHeight = chartBottomY - chartTopY;
        // Plot center is (180, 72); each hotspot's popover is positioned relative to it.
        var chartCenterX = chartLeftX + chartPlotWidth / 2;
        var chartCenterY = chartTopY + chartPlotHeight / 2;
        var chartAxisStyle = $"grid-template-columns: repeat({chartPlaces.Count}, minmax(0, 1fr));";
        // Falls back to a generic label when the player's name is blank, so the popover line never
        // reads as just a prefix.
        var mainPlayerEloLabel = string.IsNullOrWhiteSpace(MainPlayer.Name) ? "ELO игрока" : "ELO " + MainPlayer.Name;
        var currentPlayerChartX = GetPlaceGainChartX(DisplayMainPlayerPlace, chartMinPlace, chartMaxPlace);
        // The place badge sits at y 14, just inside the top padding, above the current player
        // line.
        var currentPlayerMarkerStyle = GetPlaceGainChartAbsoluteStyle(currentPlayerChartX, 14m);
        // Anchoring decides whether the badge grows right, left or both ways from the line so it
        // is not cut off at the chart edges.
        var currentPlayerAlignClass = GetPlaceGainChartAnchorClass(currentPlayerChartX);
        // Scale labels share x 12, just left of the plot's left edge at 14.
        var scaleLabelX = 12m;
        var topScaleStyle = GetPlaceGainChartAbsoluteStyle(scaleLabelX, chartTopY);
        var zeroScaleStyle = GetPlaceGainChartAbsoluteStyle(scaleLabelX, chartZeroY);
        var bottomScaleStyle = GetPlaceGainChartAbsoluteStyle(scaleLabelX, chartBottomY);
        // The 0 label is shown only when zero lies strictly between the display bounds; otherwise
        // it would overlap the top or bottom label.
        var isZeroAxisInsideRange = chartDisplayMinGain < 0 && chartDisplayMaxGain > 0;
        // The positive band covers from the top of the plot down to the zero axis, the negative
        // band from the zero axis to the bottom. When every gain is positive the positive band
        // takes the whole height; when every gain is negative the negative band does. For example,
        // display range -5 to 10 puts zero at y 92, giving a positive height of 80 and a negative
        // height of 40.
        var positiveBandHeight = chartMinGain > 0 ? chartBottomY - chartTopY : Math.Max(0m, chartZeroY - chartTopY);
        var negativeBandY = chartMaxGain < 0 ? chartTopY : chartZeroY;
        var negativeBandHeight = chartMaxGain < 0 ? chartBottomY - chartTopY : Math.Max(0m, chartBottomY - chartZeroY);
        // SVG ids share one namespace across the page, so the tournament and player ids are folded
        // in to keep this chart's clip-path references from resolving to another chart's clipPath.
        var positiveAreaClipId = $"elo-gain-positive-area-{Tournament.Id}-{MainPlayer.PlayerId}";
        var negativeAreaClipId = $"elo-gain-negative-area-{Tournament.Id}-{MainPlayer.PlayerId}";

        builder.OpenComponent<MudPaper>(69);
        builder.AddComponentParameter(70, "Elevation", 0);
        builder.AddComponentParameter(71, "Class", "elo-gain-description-dialog__chart-card pa-3 mb-2");
        builder.AddAttribute(72, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenComponent<MudStack>(73);
            paper.AddComponentParameter(74, "Spacing", 1);
            paper.AddAttribute(75, "ChildContent", (RenderFragment)(chart =>
            {
                chart.OpenComponent<MudStack>(76);
                chart.AddComponentParameter(77, "Row", true);
                chart.AddComponentParameter(78, "AlignItems", AlignItems.Center);
                chart.AddComponentParameter(79, "Justify", Justify.SpaceBetween);
                chart.AddComponentParameter(80, "Class", "elo-gain-description-dialog__chart-header");
                chart.AddAttribute(81, "ChildContent", (RenderFragment)(header =>
                {
                    header.OpenComponent<MudText>(82);
                    header.AddComponentParameter(83, "Typo", Typo.subtitle2);
                    header.AddAttribute(84, "ChildContent", (RenderFragment)(text => text.AddContent(85, "Вклад мест в рейтинг")));
                    header.CloseComponent();
                }));
                chart.CloseComponent();

                chart.OpenElement(87, "div");
                chart.AddAttribute(88, "class", "elo-gain-description-dialog__dot-chart-main");
                chart.OpenElement(89, "div");
                chart.AddAttribute(90, "class", "elo-gain-description-dialog__dot-chart-shell");

                chart.OpenElement(91, "svg");
                chart.AddAttribute(92, "class", "elo-gain-description-dialog__dot-chart-svg");
                // This literal must match PlaceGainChartViewBoxWidth and Height; the overlay
                // percentages assume those dimensions.
                chart.AddAttribute(93, "viewBox", "0 0 360 154");
                chart.AddAttribute(94, "aria-label", "График вклада мест в рейтинг");

                // A clipPath is only defined when its band has height. The matching area path
                // below is gated on the same condition, so no path refers to a clip id that was
                // not written.
                chart.OpenElement(95, "defs");
                if (positiveBandHeight > 0)
                {
                    chart.OpenElement(96, "clipPath");
                    chart.AddAttribute(97, "id", positiveAreaClipId);
                    chart.OpenElement(98, "rect");
                    chart.AddAttribute(99, "x", chartLeftX);
                    chart.AddAttribute(100, "y", chartTopY);
                    chart.AddAttribute(101, "width", chartPlotWidth);
                    chart.AddAttribute(102, "height", positiveBandHeight);
                    chart.CloseElement();
                    chart.CloseElement();
                }
                if (negativeBandHeight > 0)
                {
                    chart.OpenElement(103, "clipPath");
                    chart.AddAttribute(104, "id", negativeAreaClipId);
                    chart.OpenElement(105, "rect");
                    chart.AddAttribute(106, "x", chartLeftX);
                    chart.AddAttribute(107, "y", negativeBandY);
                    chart.AddAttribute(108, "width", chartPlotWidth);
                    chart.AddAttribute(109, "height", negativeBandHeight);
                    chart.CloseElement();
                    chart.CloseElement();
                }
                chart.CloseElement();

                // Horizontal grid lines at the top and bottom of the plot frame the display range
                // whose values the overlay labels show.
                chart.OpenElement(111, "line");
                chart.AddAttribute(112, "class", "elo-gain-description-dialog__dot-chart-grid");
                chart.AddAttribute(113, "x1", chartLeftX);
                chart.AddAttribute(114, "x2", chartRightX);
                chart.AddAttribute(115, "y1", chartTopY);
                chart.AddAttribute(116, "y2", chartTopY);
                chart.CloseElement();

                chart.OpenElement(118, "line");
                chart.AddAttribute(119, "class", "elo-gain-description-dialog__dot-chart-grid");
                chart.AddAttribute(120, "x1", chartLeftX);
                chart.AddAttribute(121, "x2", chartRightX);
                chart.AddAttribute(122, "y1", chartBottomY);
                chart.AddAttribute(123, "y2", chartBottomY);
                chart.CloseElement();

                chart.OpenElement(125, "line");
                chart.AddAttribute(126, "class", "elo-gain-description-dialog__dot-chart-vertical-axis");
                chart.AddAttribute(127, "x1", chartLeftX);
                chart.AddAttribute(128, "x2", chartLeftX);
                chart.AddAttribute(129, "y1", chartTopY);
                chart.AddAttribute(130, "y2", chartBottomY);
                chart.CloseElement();

                // Vertical marker at the main player's own place; its x uses the same mapping as
                // the data points.
                chart.OpenElement(132, "line");
                chart.AddAttribute(133, "class", "elo-gain-description-dialog__dot-chart-current-player-line");
                chart.AddAttribute(134, "x1", currentPlayerChartX);
                chart.AddAttribute(135, "x2", currentPlayerChartX);
                chart.AddAttribute(136, "y1", chartTopY);
                chart.AddAttribute(137, "y2", chartBottomY);
                chart.CloseElement();

                // The same area polygon is drawn twice, each copy clipped to one band. The part
                // above the zero axis gets the positive class and the part below gets the negative
                // class, colouring gains and losses without splitting the polygon.
                if (!string.IsNullOrWhiteSpace(chartAreaPath))
                {
                    if (positiveBandHeight > 0)
                    {
                        chart.OpenElement(138, "path");
                        chart.AddAttribute(139, "class", "elo-gain-description-dialog__dot-chart-area elo-gain-description-dialog__dot-chart-area-positive");
                        chart.AddAttribute(140, "d", chartAreaPath);
                        chart.AddAttribute(141, "clip-path", "url(#" + positiveAreaClipId + ")");
                        chart.CloseElement();
                    }
                    if (negativeBandHeight > 0)
                    {
                        chart.OpenElement(142, "path");
                        chart.AddAttribute(143, "class", "elo-gain-description-dialog__dot-chart-area elo-gain-description-dialog__dot-chart-area-negative");
                        chart.AddAttribute(144, "d", chartAreaPath);
                        chart.AddAttribute(145, "clip-path", "url(#" + negativeAreaClipId + ")");
                        chart.CloseElement();
                    }
                }

                // The gain polyline is drawn after the fills so it paints over them; SVG paints in
                // document order.
                if (!string.IsNullOrWhiteSpace(chartPath))
                {
                    chart.OpenElement(146, "path");
                    chart.AddAttribute(147, "class", "elo-gain-description-dialog__dot-chart-path");
                    chart.AddAttribute(148, "d", chartPath);
                    chart.CloseElement();
                }

                // The zero axis is drawn after both fills and the polyline so it stays visible
                // where the area meets it.
                chart.OpenElement(149, "line");
                chart.AddAttribute(150, "class", "elo-gain-description-dialog__dot-chart-axis");
                chart.AddAttribute(151, "x1", chartLeftX);
                chart.AddAttribute(152, "x2", chartRightX);
                chart.AddAttribute(153, "y1", chartZeroY);
                chart.AddAttribute(154, "y2", chartZeroY);
                chart.CloseElement();

                chart.OpenElement(156, "svg:text");
                chart.AddAttribute(157, "class", "elo-gain-description-dialog__dot-chart-axis-label");
                chart.AddAttribute(158, "x", 20m);
                chart.AddAttribute(159, "y", 22m);
                chart.AddContent(160, "gain");
                chart.CloseElement();

                chart.OpenElement(162, "svg:text");
                chart.AddAttribute(163, "class", "elo-gain-description-dialog__dot-chart-axis-label elo-gain-description-dialog__dot-chart-axis-label-end");
                chart.AddAttribute(164, "x", chartRightX);
                chart.AddAttribute(165, "y", 150m);
                chart.AddContent(166, "места");
                chart.CloseElement();
                chart.CloseElement();

                // The HTML overlay holds text and interactive elements placed by percentage
                // styles, which line up with the SVG as long as the overlay box matches the SVG's
                // size.
                chart.OpenElement(168, "div");
                chart.AddAttribute(169, "class", "elo-gain-description-dialog__dot-chart-overlay");

                chart.OpenElement(170, "span");
                chart.AddAttribute(171, "class", "elo-gain-description-dialog__dot-chart-y-label elo-gain-description-dialog__dot-chart-y-label-left");
                chart.AddAttribute(172, "style", topScaleStyle);
                // The top label shows the display maximum and the bottom label the display
                // minimum, both signed with two decimals.
                chart.AddContent(173, GetPlaceGainValue(chartDisplayMaxGain));
                chart.CloseElement();

                if (isZeroAxisInsideRange)
                {
                    chart.OpenElement(174, "span");
                    chart.AddAttribute(175, "class", "elo-gain-description-dialog__dot-chart-y-label elo-gain-description-dialog__dot-chart-y-label-left");
                    chart.AddAttribute(176, "style", zeroScaleStyle);
                    chart.AddContent(177, "0");
                    chart.CloseElement();
                }

                chart.OpenElement(178, "span");
                chart.AddAttribute(179, "class", "elo-gain-description-dialog__dot-chart-y-label elo-gain-description-dialog__dot-chart-y-label-left");
                chart.AddAttribute(180, "style", bottomScaleStyle);
                chart.AddContent(181, GetPlaceGainValue(chartDisplayMinGain));
                chart.CloseElement();

                chart.OpenElement(183, "div");
                chart.AddAttribute(184, "class", "elo-gain-description-dialog__dot-chart-current-player-badge " + currentPlayerAlignClass);
                chart.AddAttribute(185, "style", currentPlayerMarkerStyle);
                chart.AddContent(186, DisplayMainPlayerPlace);
                chart.AddContent(187, " место");
                chart.CloseElement();

                // Each point gets a hotspot: a vertical strip over the whole plot height holding a
                // hover line, an accessible button and a popover listing the opponents behind the
                // point.
                for (var index = 0; index < placeGainChartItems.Count; index++)
                {
                    var item = placeGainChartItems[index];
                    var pointX = GetPlaceGainChartX(item.Place, chartMinPlace, chartMaxPlace);
                    var pointY = GetPlaceGainChartY(item.Gain, chartDisplayMinGain, chartDisplayMaxGain);
                    // Previous and next x values are used only to split the width between
                    // neighbours; the first and last items fall back to the plot edges.
                    var previousX = index > 0 ? GetPlaceGainChartX(placeGainChartItems[index - 1].Place, chartMinPlace, chartMaxPlace) : chartLeftX;
                    var nextX = index < placeGainChartItems.Count - 1 ? GetPlaceGainChartX(placeGainChartItems[index + 1].Place, chartMinPlace, chartMaxPlace) : chartRightX;
                    // Each strip runs from halfway to the previous point to halfway to the next
                    // one, so strips tile the plot without gaps. For example, with points at x 14,
                    // 124.67 and 235.33, the middle strip spans 69.33 to 180. The first strip
                    // starts at the left edge and the last ends at the right edge.
                    var leftX = index == 0 ? chartLeftX : (previousX + pointX) / 2;
                    var rightX = index == placeGainChartItems.Count - 1 ? chartRightX : (nextX + pointX) / 2;
                    var hotspotStyle = GetPlaceGainChartHotspotStyle(leftX, rightX, pointX, pointY, chartBottomY, chartCenterX, chartCenterY);
                    var anchorClass = GetPlaceGainChartAnchorClass(pointX);
                    var popoverVerticalClass = GetPlaceGainChartPopoverVerticalClass(pointY);

                    chart.OpenElement(188, "div");
                    chart.AddAttribute(189, "class", "elo-gain-description-dialog__dot-chart-hotspot");
                    chart.AddAttribute(190, "style", hotspotStyle);
                    // Raw markup for the hover line; the hotspot style's custom properties tell
                    // CSS where the point sits within the strip.
                    chart.AddMarkupContent(191, "<span class=\"elo-gain-description-dialog__dot-chart-hover-line\"></span>");

                    chart.OpenElement(192, "button");
                    chart.AddAttribute(193, "type", "button");
                    chart.AddAttribute(194, "class", "elo-gain-description-dialog__dot-chart-hotspot-button");
                    // Gives keyboard and screen-reader users the place and signed summed gain that
                    // the popover shows visually.
                    chart.AddAttribute(195, "aria-label", $"{item.Place} место: {GetPlaceGainValue(item.Gain)}");
                    chart.CloseElement();

                    chart.OpenElement(197, "div");
                    chart.AddAttribute(198, "class", "elo-gain-description-dialog__dot-chart-point-anchor");
                    chart.OpenElement(199, "div");
                    // Horizontal and vertical classes are chosen per point so popovers near the
                    // chart edges open inward.
                    chart.AddAttribute(200, "class", "elo-gain-description-dialog__dot-chart-popover " + anchorClass + " " + popoverVerticalClass);
                    chart.OpenElement(201, "div");
                    chart.AddAttribute(202, "class", "elo-gain-description-dialog__dot-chart-popover-list");
                    // Donors arrive ordered by absolute gain, largest first, so the opponent who
                    // moved the rating most at a tied place is listed at the top.
                    foreach (var donor in item.Donors)
                    {
                        BuildPlaceGainChartDonor(chart, donor, mainPlayerEloLabel, descriptions);
                    }
                    // These four closes end, in order, the popover list, the popover, the point
                    // anchor and the hotspot div opened in this iteration.
                    chart.CloseElement();
                    chart.CloseElement();
                    chart.CloseElement();
                    chart.CloseElement();
                }

                // Closes the overlay and then the chart shell; the x-axis below is a sibling of
                // the shell inside the main container.
                chart.CloseElement();
                chart.CloseElement();

                chart.OpenElement(256, "div");
                chart.AddAttribute(257, "class", "elo-gain-description-dialog__dot-chart-x-axis");
                chart.AddAttribute(258, "style", chartAxisStyle);
                foreach (var place in chartPlaces)
                {
                    chart.OpenElement(259, "span");
                    chart.AddAttribute(260, "class", "elo-gain-description-dialog__dot-chart-x-axis-item");
                    // Only multiples of ten get a label; other columns render empty spans so the
                    // grid still holds one column per place. For places 1 to 23, only 10 and 20
                    // are printed.
                    chart.AddContent(261, place % 10 == 0 ? place.ToString(CultureInfo.InvariantCulture) : string.Empty);
                    chart.CloseElement();
                }
                chart.CloseElement();
                chart.CloseElement();
            }));
            paper.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds one popover entry: the opponent's name, both ELO values and the opponent's place,
    /// then a section with weight, signed delta and the full formula. For ELO 2 types the section
    /// gets an extra header and class.
    /// </summary>
    private void BuildPlaceGainChartDonor(RenderTreeBuilder builder, PlaceGainChartDonorItem donor, string mainPlayerEloLabel, EloGainDescriptions descriptions)
    {
        // The delta colour class follows the sign of this opponent's own gain, not the point's
        // summed gain.
        var deltaClass = GetPlaceGainDeltaClass(donor.Gain);

        builder.OpenElement(203, "div");
        builder.AddAttribute(204, "class", "elo-gain-description-dialog__dot-chart-popover-ticket");

        builder.OpenElement(205, "div");
        builder.AddAttribute(206, "class", "elo-gain-description-dialog__dot-chart-popover-opponent");
        builder.OpenElement(207, "div");

        builder.OpenElement(208, "div");
        builder.AddAttribute(209, "class", "elo-gain-description-dialog__dot-chart-popover-name");
        builder.AddContent(210, donor.PlayerName);
        builder.CloseElement();

        builder.OpenElement(212, "div");
        builder.AddAttribute(213, "class", "elo-gain-description-dialog__dot-chart-popover-meta");
        builder.AddContent(214, "ELO ");
        builder.AddContent(215, donor.PlayerName);
        builder.AddContent(216, ": ");
        builder.AddContent(217, GetPlaceGainEloValue(donor.OpponentEloBefore));
        builder.CloseElement();

        builder.OpenElement(219, "div");
        builder.AddAttribute(220, "class", "elo-gain-description-dialog__dot-chart-popover-meta");
        builder.AddContent(221, mainPlayerEloLabel);
        builder.AddContent(222, ": ");
        // Every entry repeats the main player's pre-tournament ELO from the loaded snapshot, since
        // each formula compares against it.
        builder.AddContent(223, GetPlaceGainEloValue(descriptions.MainPlayerEloBefore));
        builder.CloseElement();

        builder.CloseElement();

        builder.OpenElement(225, "div");
        builder.AddAttribute(226, "class", "elo-gain-description-dialog__dot-chart-popover-place");
        builder.AddContent(227, donor.OpponentPlace);
        builder.AddContent(228, " место");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(230, "div");
        // Non-ELO 2 entries get an empty class, leaving the section unstyled.
        builder.AddAttribute(231, "class", IsElo2 ? "elo-gain-description-dialog__dot-chart-popover-current-section" : string.Empty);
        if (IsElo2)
        {
            builder.AddMarkupContent(232, "<div class=\"elo-gain-description-dialog__dot-chart-popover-current-section-header\">ELO 2.0</div>");
        }

        builder.OpenElement(233, "div");
        builder.AddAttribute(234, "class", "elo-gain-description-dialog__dot-chart-popover-stats");

        builder.OpenElement(235, "div");
        builder.AddAttribute(236, "class", "elo-gain-description-dialog__dot-chart-popover-stat");
        builder.AddMarkupContent(237, "<div class=\"elo-gain-description-dialog__dot-chart-popover-stat-label\">Вес</div>");
        builder.OpenElement(238, "div");
        builder.AddAttribute(239, "class", "elo-gain-description-dialog__dot-chart-popover-stat-value");
        // The weight is shown even for non-ELO 2 types, where it is always 1.
        builder.AddContent(240, GetPlaceGainWeightValue(donor.Weight));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(242, "div");
        builder.AddAttribute(243, "class", "elo-gain-description-dialog__dot-chart-popover-stat elo-gain-description-dialog__dot-chart-popover-stat-delta " + deltaClass);
        builder.AddMarkupContent(244, "<div class=\"elo-gain-description-dialog__dot-chart-popover-stat-label\">Дельта</div>");
        builder.OpenElement(245, "div");
        builder.AddAttribute(246, "class", "elo-gain-description-dialog__dot-chart-popover-stat-value");
        builder.AddContent(247, GetPlaceGainValue(donor.Gain));
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();

        builder.OpenElement(249, "div");
        builder.AddAttribute(250, "class", "elo-gain-description-dialog__dot-chart-popover-formula-block");
        builder.AddMarkupContent(251, "<div class=\"elo-gain-description-dialog__dot-chart-popover-stat-label\">Итоговая формула</div>");
        builder.OpenElement(252, "div");
        builder.AddAttribute(253, "class", "elo-gain-description-dialog__dot-chart-popover-formula");
        // The formula string is assembled by GetPlaceGainFormula from the same donor values shown
        // above it.
        builder.AddContent(254, GetPlaceGainFormula(donor));
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Renders one legend line: sign, a two-level fraction of labels, an optional weight chip for
    /// ELO 2, an equals sign and a total chip. The parameters select between the loss and gain
    /// variants, which differ only in labels and colours.
    /// </summary>
    private void BuildLegendRow(RenderTreeBuilder builder, string rowClass, Color color, string sign,
        string topLabel, string bottomLabel, string background, string dividerColor,
        string totalLabel, string totalSuffix)
    {
        builder.OpenComponent<MudItem>(265);
        builder.AddComponentParameter(266, "xs", 12);
        builder.AddComponentParameter(267, "Class", rowClass);
        builder.AddAttribute(268, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<MudStack>(269);
            item.AddComponentParameter(270, "Row", true);
            item.AddComponentParameter(271, "AlignItems", AlignItems.Center);
            item.AddComponentParameter(272, "Spacing", 2);
            item.AddComponentParameter(273, "Justify", Justify.Center);
            item.AddComponentParameter(274, "Style", "font-family: monospace;");
            item.AddAttribute(275, "ChildContent", (RenderFragment)(row =>
            {
                row.OpenComponent<MudText>(276);
                row.AddComponentParameter(277, "Color", color);
                row.AddComponentParameter(278, "Typo", Typo.body1);
                row.AddComponentParameter(279, "Style", "font-weight: bold;");
                row.AddAttribute(280, "ChildContent", (RenderFragment)(text => text.AddContent(281, sign)));
                row.CloseComponent();

                row.OpenComponent<MudStack>(283);
                row.AddComponentParameter(284, "AlignItems", AlignItems.Center);
                row.AddComponentParameter(285, "Spacing", 0);
                row.AddComponentParameter(286, "Style", "position: relative;");
                row.AddAttribute(287, "ChildContent", (RenderFragment)(fraction =>
                {
                    fraction.OpenComponent<MudText>(288);
                    fraction.AddComponentParameter(289, "Color", color);
                    fraction.AddComponentParameter(290, "Typo", Typo.caption);
                    fraction.AddComponentParameter(291, "Style", $"font-weight: bold; padding: 4px 8px; background-color: {background}; border-radius: 4px 4px 0 0; text-wrap: nowrap;");
                    fraction.AddAttribute(292, "ChildContent", (RenderFragment)(text => text.AddContent(293, topLabel)));
                    fraction.CloseComponent();

                    fraction.OpenComponent<MudDivider>(295);
                    fraction.AddComponentParameter(296, "Style", $"width: 100%; height: 2px; background-color: {dividerColor}; margin: 0; opacity: 1;");
                    fraction.CloseComponent();

                    fraction.OpenComponent<MudText>(298);
                    fraction.AddComponentParameter(299, "Color", color);
                    fraction.AddComponentParameter(300, "Typo", Typo.caption);
                    fraction.AddComponentParameter(301, "Style", $"font-weight: bold; padding: 4px 8px; background-color: {background}; border-radius: 0 0 4px 4px; text-wrap: nowrap;");
                    fraction.AddAttribute(302, "ChildContent", (RenderFragment)(text => text.AddContent(303, bottomLabel)));
                    fraction.CloseComponent();
                }));
                row.CloseComponent();

                // The weight chip here both shows the multiplier in the legend formula and opens
                // the weight explanation.
                if (IsElo2)
                {
                    BuildWeightPopover(row, color, "font-family: monospace; text-wrap: nowrap;", "× Вес");
                }

                row.OpenComponent<MudText>(319);
                row.AddComponentParameter(320, "Color", color);
                row.AddComponentParameter(321, "Typo", Typo.body1);
                row.AddComponentParameter(322, "Style", "font-weight: bold;");
                row.AddAttribute(323, "ChildContent", (RenderFragment)(text => text.AddContent(324, "=")));
                row.CloseComponent();

                row.OpenComponent<MudChip<string>>(326);
                row.AddComponentParameter(327, "Color", color);
                row.AddComponentParameter(328, "Size", Size.Small);
                row.AddComponentParameter(329, "Style", "text-wrap: nowrap;");
                row.AddAttribute(330, "ChildContent", (RenderFragment)(chip =>
                {
                    chip.AddContent(331, totalLabel);
                    // The textual suffix is dropped on narrow screens to keep the row on one line.
                    chip.AddContent(332, CurrentBreakpoint >= Breakpoint.Sm ? totalSuffix : "");
                }));
                row.CloseComponent();
            }));
            item.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Wraps a chip in a popover that explains weights, passing the effective player count and
    /// tournament name to WeightDescriptionContent. The same popover backs the standalone weight
    /// row and the legend chips.
    /// </summary>
    private void BuildWeightPopover(RenderTreeBuilder builder, Color chipColor, string chipStyle, string chipText)
    {
        builder.OpenComponent<MobilePopoverComponent>(304);
        builder.AddComponentParameter(305, "AlwaysUsePopover", true);
        builder.AddComponentParameter(306, "Title", Tournament.Name);
        builder.AddAttribute(307, "TriggerContent", (RenderFragment)(trigger =>
        {
            trigger.OpenComponent<MudChip<string>>(308);
            trigger.AddComponentParameter(309, "Color", chipColor);
            trigger.AddComponentParameter(310, "Size", Size.Small);
            trigger.AddComponentParameter(311, "Variant", Variant.Outlined);
            trigger.AddComponentParameter(312, "Style", chipStyle);
            trigger.AddAttribute(313, "ChildContent", (RenderFragment)(chip => chip.AddContent(314, chipText)));
            trigger.CloseComponent();
        }));
        builder.AddAttribute(315, "Content", (RenderFragment)(content =>
        {
            content.OpenComponent<WeightDescriptionContent>(316);
            content.AddComponentParameter(317, "TotalPlayers", (int?)DisplayPlayersCount);
            content.AddComponentParameter(318, "TournamentName", Tournament.Name);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// One participant row: a place chip (2 columns), an avatar linking to that player's ELO page
    /// (3 columns) and the gain formula (7 columns).
    /// </summary>
    private void BuildOpponentRow(RenderTreeBuilder builder, EloGainDescriptions descriptions, EloDifferenceDescription player,
        Typo fractionFontSize, Size formulaChipSize, Size placeChipSize)
    {
        builder.OpenComponent<MudGrid>(430);
        builder.AddComponentParameter(431, "Class", "align-items-center");
        builder.AddComponentParameter(432, "Spacing", 1);
        builder.AddAttribute(433, "ChildContent", (RenderFragment)(grid =>
        {
            grid.OpenComponent<MudItem>(434);
            grid.AddComponentParameter(435, "xs", 2);
            grid.AddComponentParameter(436, "sm", 2);
            grid.AddAttribute(437, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<MudTooltip>(438);
                // The participant count here is the size of the effective list, which includes the
                // main player and so equals the effective player count.
                item.AddComponentParameter(439, "Text", $"{player.OpponentPlace} место из {descriptions.Descriptions.Count} участников");
                item.AddAttribute(440, "ChildContent", (RenderFragment)(tooltip =>
                {
                    tooltip.OpenComponent<MudChip<string>>(441);
                    tooltip.AddComponentParameter(442, "Size", placeChipSize);
                    tooltip.AddComponentParameter(443, "Style", MafiaHelpers.PlaceToStyle(player.OpponentPlace));
                    tooltip.AddAttribute(444, "ChildContent", (RenderFragment)(chip => chip.AddContent(445, MafiaHelpers.PlaceToString(player.OpponentPlace))));
                    tooltip.CloseComponent();
                }));
                item.CloseComponent();
            }));
            grid.CloseComponent();

            grid.OpenComponent<MudItem>(447);
            grid.AddComponentParameter(448, "xs", 3);
            grid.AddComponentParameter(449, "sm", 3);
            grid.AddAttribute(450, "ChildContent", (RenderFragment)(item =>
            {
                item.OpenComponent<PlayerAvatarComponent>(451);
                item.AddComponentParameter(452, "OpponentPlayer", player.OpponentPlayer);
                item.AddComponentParameter(453, "Size", Size.Medium);
                item.AddComponentParameter(454, "ShowPlayerName", true);
                item.AddComponentParameter(455, "BorderColor", "Color.Primary");
                item.AddComponentParameter(456, "TooltipText", player.OpponentPlayer.Name);
                item.AddComponentParameter(457, "TooltipClass", "width-fit-to-parent");
                // The avatar click leads to the opponent's ELO page for the same ELO type.
                item.AddComponentParameter(458, "ClickUrlTemplate", PageRoutes.BuildPlayerEloUrl(player.OpponentPlayer.PlayerId, EloType, null));
                item.CloseComponent();
            }));
            grid.CloseComponent();

            // The main player's own row gets an empty 7-column item instead of a formula, keeping
            // the grid columns aligned with the other rows.
            if (player.OpponentPlayer.PlayerId != MainPlayer.PlayerId)
            {
                grid.OpenComponent<MudItem>(459);
                grid.AddComponentParameter(460, "xs", 7);
                grid.AddComponentParameter(461, "sm", 7);
                grid.AddComponentParameter(462, "Style", "text-align: right;");
                grid.AddAttribute(463, "ChildContent", (RenderFragment)(item =>
                    BuildOpponentGain(item, descriptions, player, fractionFontSize, formulaChipSize)));
                grid.CloseComponent();
            }
            else
            {
                grid.OpenComponent<MudItem>(560);
                grid.AddComponentParameter(561, "xs", 7);
                grid.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds the formula for one opponent: a signed fraction of the two pre-tournament ELO values,
    /// the weight for ELO 2, an equals sign and a chip with the gain.
    /// </summary>
    private void BuildOpponentGain(RenderTreeBuilder builder, EloGainDescriptions descriptions, EloDifferenceDescription player,
        Typo fractionFontSize, Size formulaChipSize)
    {
        builder.OpenComponent<MudStack>(464);
        builder.AddComponentParameter(465, "Row", true);
        builder.AddComponentParameter(466, "AlignItems", AlignItems.Center);
        builder.AddComponentParameter(467, "Spacing", 2);
        builder.AddComponentParameter(468, "Justify", Justify.Center);
        builder.AddComponentParameter(469, "Style", "font-family: monospace;");
        builder.AddAttribute(470, "ChildContent", (RenderFragment)(stack =>
        {
            // F0 rounds both ELO values to whole numbers using the current culture, unlike the
            // invariant two-decimal gain chip.
            var mainPlayerElo = descriptions.MainPlayerEloBefore.ToString("F0");
            var opponentElo = player.OpponentEloBefore.ToString("F0");

            // A larger place number means a worse finish, so this branch covers an opponent who
            // finished above the main player and uses the loss layout with the player's ELO on
            // top. Equal places fall to the else branch and use the gain layout.
            if (descriptions.MainPlayerPlace > player.OpponentPlace)
            {
                BuildFormulaSide(stack, Color.Error, "-", mainPlayerElo, opponentElo,
                    "rgba(244, 67, 54, 0.1)", "#f44336", fractionFontSize, player.Weight);
            }
            else
            {
                BuildFormulaSide(stack, Color.Success, "+", opponentElo, mainPlayerElo,
                    "rgba(76, 175, 80, 0.1)", "#4caf50", fractionFontSize, player.Weight);
            }

            stack.OpenComponent<MudChip<string>>(553);
            // The chip's colour, sign and suffix follow the computed gain, independently of which
            // fraction layout was chosen above.
            stack.AddComponentParameter(554, "Color", player.Gain >= 0 ? Color.Success : Color.Error);
            stack.AddComponentParameter(555, "Size", formulaChipSize);
            stack.AddAttribute(556, "ChildContent", (RenderFragment)(chip =>
            {
                chip.AddContent(557, player.Gain >= 0 ? "+" : "");
                chip.AddContent(558, player.Gain.ToString("F2", CultureInfo.InvariantCulture));
                chip.AddContent(559, CurrentBreakpoint >= Breakpoint.Sm ? (player.Gain >= 0 ? " получено" : " потеряно") : "");
            }));
            stack.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Emits sign, fraction, optional weight and equals sign as siblings in the caller's row stack,
    /// so they line up horizontally with the following gain chip.
    /// </summary>
    private void BuildFormulaSide(RenderTreeBuilder builder, Color color, string sign, string topValue, string bottomValue,
        string background, string dividerColor, Typo fractionFontSize, decimal weight)
    {
        builder.OpenComponent<MudText>(471);
        builder.AddComponentParameter(472, "Color", color);
        builder.AddComponentParameter(473, "Typo", Typo.h6);
        builder.AddComponentParameter(474, "Style", "font-weight: bold;");
        builder.AddAttribute(475, "ChildContent", (RenderFragment)(text => text.AddContent(476, sign)));
        builder.CloseComponent();

        builder.OpenComponent<MudStack>(478);
        builder.AddComponentParameter(479, "AlignItems", AlignItems.Center);
        builder.AddComponentParameter(480, "Spacing", 0);
        builder.AddComponentParameter(481, "Style", "position: relative;");
        builder.AddAttribute(482, "ChildContent", (RenderFragment)(fraction =>
        {
            fraction.OpenComponent<MudText>(483);
            fraction.AddComponentParameter(484, "Color", color);
            fraction.AddComponentParameter(485, "Typo", fractionFontSize);
            fraction.AddComponentParameter(486, "Style", $"font-weight: bold; padding: 4px 8px; background-color: {background}; border-radius: 4px 4px 0 0;");
            fraction.AddAttribute(487, "ChildContent", (RenderFragment)(text => text.AddContent(488, topValue)));
            fraction.CloseComponent();

            fraction.OpenComponent<MudDivider>(490);
            fraction.AddComponentParameter(491, "Style", $"width: 100%; height: 2px; background-color: {dividerColor}; margin: 0; opacity: 1;");
            fraction.CloseComponent();

            fraction.OpenComponent<MudText>(493);
            fraction.AddComponentParameter(494, "Color", color);
            fraction.AddComponentParameter(495, "Typo", fractionFontSize);
            fraction.AddComponentParameter(496, "Style", $"font-weight: bold; padding: 4px 8px; background-color: {background}; border-radius: 0 0 4px 4px;");
            fraction.AddAttribute(497, "ChildContent", (RenderFragment)(text => text.AddContent(498, bottomValue)));
            fraction.CloseComponent();
        }));
        builder.CloseComponent();

        // The weight multiplier is printed with two invariant decimals and only for ELO 2 types.
        if (IsElo2)
        {
            builder.OpenComponent<MudText>(499);
            builder.AddComponentParameter(500, "Color", color);
            builder.AddComponentParameter(501, "Typo", Typo.caption);
            builder.AddComponentParameter(502, "Style", "font-family: monospace;");
            builder.AddAttribute(503, "ChildContent", (RenderFragment)(text =>
            {
                text.AddContent(504, "×");
                text.AddContent(505, weight.ToString("F2", CultureInfo.InvariantCulture));
            }));
            builder.CloseComponent();
        }

        builder.OpenComponent<MudText>(506);
        builder.AddComponentParameter(507, "Color", color);
        builder.AddComponentParameter(508, "Typo", Typo.h6);
        builder.AddComponentParameter(509, "Style", "font-weight: bold;");
        builder.AddAttribute(510, "ChildContent", (RenderFragment)(text => text.AddContent(511, "=")));
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders the summary panel: loss total plus gain total equals the stored ELO difference, and
    /// underneath, ELO before and after. Nothing is rendered while Descriptions is null.
    /// </summary>
    private void BuildDialogActions(RenderTreeBuilder builder)
    {
        var descriptions = Descriptions;

        if (descriptions is null)
        {
            return;
        }

        // Background colour follows the sign of the summed per-opponent gains, not of the stored
        // ELO difference.
        var totalColor = TotalEloGain >= 0 ? "#4caf50" : "#f44336";
        var paperStyle = "background-color: " + totalColor + "; color: white; width: 100%;";
        var bigTextTypo = CurrentBreakpoint >= Breakpoint.Sm ? Typo.h4 : Typo.h6;
        var mediumTextTypo = CurrentBreakpoint >= Breakpoint.Sm ? Typo.h6 : Typo.body1;
        var smallTextTypo = CurrentBreakpoint >= Breakpoint.Sm ? Typo.body1 : Typo.body2;

        // Gains and losses are summed separately, excluding the main player's own row; zero gains
        // count toward the positive total.
        var totalPlus = descriptions.Descriptions
            .Where(v => v.OpponentPlayer.PlayerId != MainPlayer.PlayerId && v.Gain >= 0)
            .Sum(v => v.Gain);
        var totalMinus = descriptions.Descriptions
            .Where(v => v.OpponentPlayer.PlayerId != MainPlayer.PlayerId && v.Gain < 0)
            .Sum(v => v.Gain);

        // The side with the larger magnitude is recomputed as EloDiff minus the other side, so the
        // two printed totals add up exactly to the stored difference. For example, plus 10.30,
        // minus -4.10 and EloDiff 6.25 give a shown plus of 10.35. With equal magnitudes the minus
        // side is recomputed.
        if (Math.Abs(totalPlus) > Math.Abs(totalMinus))
        {
            totalPlus = MainPlayerTournamentRating.EloDiff - totalMinus;
        }
        else
        {
            totalMinus = MainPlayerTournamentRating.EloDiff - totalPlus;
        }

        builder.OpenComponent<MudPaper>(574);
        builder.AddComponentParameter(575, "Elevation", 2);
        builder.AddComponentParameter(576, "Class", "pa-2");
        builder.AddComponentParameter(577, "Style", paperStyle);
        builder.AddAttribute(578, "ChildContent", (RenderFragment)(paper =>
        {
            paper.OpenComponent<MudStack>(579);
            paper.AddComponentParameter(580, "Spacing", 0);
            paper.AddComponentParameter(581, "AlignItems", AlignItems.Center);
            paper.AddAttribute(582, "ChildContent", (RenderFragment)(stack =>
            {
                stack.OpenComponent<MudText>(583);
                stack.AddComponentParameter(584, "Typo", mediumTextTypo);
                stack.AddAttribute(585, "ChildContent", (RenderFragment)(text =>
                    text.AddMarkupContent(586, "<strong>Итоговое изменение рейтинга:</strong>")));
                stack.CloseComponent();

                stack.OpenComponent<MudStack>(588);
                stack.AddComponentParameter(589, "Row", true);
                stack.AddComponentParameter(590, "Spacing", 1);
                stack.AddComponentParameter(591, "AlignItems", AlignItems.Center);
                stack.AddAttribute(592, "ChildContent", (RenderFragment)(row =>
                {
                    // A zero loss total prints as "0.00" with no sign, so a separate minus sign is
                    // added in front to keep the expression reading as a subtraction; a negative
                    // total carries its own minus sign.
                    if (totalMinus == 0)
                    {
                        row.OpenComponent<MudText>(593);
                        row.AddComponentParameter(594, "Typo", mediumTextTypo);
                        row.AddComponentParameter(595, "Align", Align.Center);
                        row.AddAttribute(596, "ChildContent", (RenderFragment)(text => text.AddContent(597, "-")));
                        row.CloseComponent();
                    }

                    row.OpenComponent<MudText>(598);
                    row.AddComponentParameter(599, "Typo", mediumTextTypo);
                    row.AddComponentParameter(600, "Align", Align.Center);
                    row.AddAttribute(601, "ChildContent", (RenderFragment)(text =>
                    {
                        text.OpenElement(602, "strong");
                        text.AddContent(603, totalMinus.ToString("F2", CultureInfo.InvariantCulture));
                        text.CloseElement();
                    }));
                    row.CloseComponent();

                    row.OpenComponent<MudText>(605);
                    row.AddComponentParameter(606, "Typo", mediumTextTypo);
                    row.AddComponentParameter(607, "Align", Align.Center);
                    row.AddAttribute(608, "ChildContent", (RenderFragment)(text => text.AddContent(609, "+")));
                    row.CloseComponent();

                    row.OpenComponent<MudText>(611);
                    row.AddComponentParameter(612, "Typo", mediumTextTypo);
                    row.AddComponentParameter(613, "Align", Align.Center);
                    row.AddAttribute(614, "ChildContent", (RenderFragment)(text =>
                    {
                        text.OpenElement(615, "strong");
                        // The gain total is printed unsigned because a separate plus sign precedes
                        // it.
                        text.AddContent(616, totalPlus.ToString("F2", CultureInfo.InvariantCulture));
                        text.CloseElement();
                    }));
                    row.CloseComponent();

                    row.OpenComponent<MudText>(618);
                    row.AddComponentParameter(619, "Typo", mediumTextTypo);
                    row.AddComponentParameter(620, "Align", Align.Center);
                    row.AddAttribute(621, "ChildContent", (RenderFragment)(text => text.AddContent(622, "=")));
                    row.CloseComponent();

                    row.OpenComponent<MudText>(624);
                    row.AddComponentParameter(625, "Typo", bigTextTypo);
                    row.AddComponentParameter(626, "Align", Align.Center);
                    row.AddAttribute(627, "ChildContent", (RenderFragment)(text =>
                    {
                        text.OpenElement(628, "strong");
                        // The final result gets an explicit plus when non-negative; negative
                        // values carry their own sign from formatting.
                        text.AddContent(629, MainPlayerTournamentRating.EloDiff >= 0 ? "+" : "");
                        text.AddContent(630, MainPlayerTournamentRating.EloDiff.ToString("F2", CultureInfo.InvariantCulture));
                        text.CloseElement();
                    }));
                    row.CloseComponent();
                }));
                stack.CloseComponent();

                stack.OpenComponent<MudStack>(632);
                stack.AddComponentParameter(633, "Row", true);
                stack.AddComponentParameter(634, "Justify", Justify.FlexStart);
                stack.AddComponentParameter(635, "AlignItems", AlignItems.Baseline);
                stack.AddAttribute(636, "ChildContent", (RenderFragment)(row =>
                {
                    row.OpenComponent<MudText>(637);
                    row.AddComponentParameter(638, "Typo", smallTextTypo);
                    // Before and after ELO use F2 without a culture, so their decimal separator
                    // follows the current culture, unlike the invariant totals above.
                    row.AddAttribute(639, "ChildContent", (RenderFragment)(text => text.AddContent(640, MainPlayerTournamentRating.EloBefore.ToString("F2"))));
                    row.CloseComponent();

                    row.OpenComponent<MudText>(642);
                    row.AddComponentParameter(643, "Typo", mediumTextTypo);
                    row.AddAttribute(644, "ChildContent", (RenderFragment)(text => text.AddContent(645, "→")));
                    row.CloseComponent();

                    row.OpenComponent<MudText>(647);
                    row.AddComponentParameter(648, "Typo", smallTextTypo);
                    row.AddAttribute(649, "ChildContent", (RenderFragment)(text => text.AddContent(650, MainPlayerTournamentRating.EloAfter.ToString("F2"))));
                    row.CloseComponent();
                }));
                stack.CloseComponent();
            }));
            paper.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Loads participant ratings and builds the snapshot the whole dialog renders from. The
    /// participant query is scoped to the tournament, the ELO type and the player's region.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        var sessionsSourceRating = await SelectTournamentParticipantsEloQueryHandler
            .Handle(new SelectTournamentParticipantsEloQuery(
                Tournament.Id, EloType, Region: MainPlayerTournamentRating.Region));

        // With no ratings Descriptions stays null, so the content keeps the loading indicator and
        // the actions stay empty.
        if (sessionsSourceRating is null || !sessionsSourceRating.EloRatings.Any())
        {
            Descriptions = null;
            return;
        }

        // Normalization produces the effective list used for every pairing; the raw list is kept
        // only for the original counts below.
        var effectiveRatings = BuildEffectiveRatings(sessionsSourceRating.EloRatings);
        // Original statistics come from the raw list: the largest stored player count, the number
        // of distinct places and the highest place.
        var originalPlayersCount = sessionsSourceRating.EloRatings.Max(v => v.PlayersCount);
        var originalDistinctPlaces = sessionsSourceRating.EloRatings.Select(v => v.Place).Distinct().Count();
        var originalMaxPlace = sessionsSourceRating.EloRatings.Max(v => v.Place);
        // If the main player is not among the effective participants, their ELO and place default
        // to 0 and every pairing is computed against those zeros.
        var mainPlayerRating = effectiveRatings.FirstOrDefault(v => v.PlayerInfo?.PlayerId == MainPlayer.PlayerId);
        var mainPlayerEloBefore = mainPlayerRating?.EloBefore ?? 0;
        var mainPlayerPlace = mainPlayerRating?.Place ?? 0;
        var effectivePlayersCount = effectiveRatings.Count;

        // Every effective participant, the main player included, is converted against the same
        // main-player ELO, place and effective count.
        var eloDifferenceDescriptions = effectiveRatings.Select(v =>
            ConvertEloRatingToDescription(v, mainPlayerEloBefore, mainPlayerPlace, effectivePlayersCount)).ToList();

        Descriptions = new EloGainDescriptions(
            eloDifferenceDescriptions,
            mainPlayerEloBefore,
            mainPlayerPlace,
            effectivePlayersCount,
            originalPlayersCount,
            originalDistinctPlaces,
            originalMaxPlace);

        // Requests a re-render through the dispatcher so the loaded content replaces the loading
        // indicator.
        await InvokeAsync(StateHasChanged);
    }

    /// <summary>
    /// Rebuilds rating DTOs from the normalizer's active participants. Each keeps its stored fields
    /// except Place, which prefers the effective place over the original, and PlayersCount, which
    /// becomes the active count.
    /// </summary>
    private List<EloRatingByTournamentDto> BuildEffectiveRatings(List<EloRatingByTournamentDto> ratings)
    {
        // An empty list is returned as is without calling the normalizer.
        if (ratings.Count == 0)
        {
            return ratings;
        }

        // The normalizer receives the player-id and place selectors rather than reading the DTO
        // itself.
        var snapshot = TournamentRatingParticipantsNormalizer.Normalize(
            ratings,
            GetRatingPlayerId,
            rating => rating.Place);

        return snapshot.ActiveParticipants
            .Select(rating => new EloRatingByTournamentDto
            {
                Id = rating.Participant.Id,
                EloType = rating.Participant.EloType,
                EloBefore = rating.Participant.EloBefore,
                EloAfter = rating.Participant.EloAfter,
                Place = rating.EffectivePlace ?? rating.OriginalPlace,
                Region = rating.Participant.Region,
                PlayersCount = snapshot.ActivePlayersCount,
                TotalTournamentsCount = rating.Participant.TotalTournamentsCount,
                PlayerInfo = rating.Participant.PlayerInfo,
                Tournament = rating.Participant.Tournament
            })
            .ToList();
    }

    /// <summary>
    /// Groups non-self descriptions by opponent place into chart items ordered by place. Each item
    /// sums the group's gains, counts its opponents and lists them as donors ordered by absolute
    /// gain, largest first. Returns an empty list before loading.
    /// </summary>
    private List<PlaceGainChartItem> BuildPlaceGainChartItems()
    {
        if (Descriptions is null)
        {
            return [];
        }

        return Descriptions.Descriptions
            .Where(v => v.OpponentPlayer.PlayerId != MainPlayer.PlayerId)
            .GroupBy(v => v.OpponentPlace)
            .Select(group => new PlaceGainChartItem(
                group.Key,
                group.Sum(v => v.Gain),
                group.Count(),
                group.OrderByDescending(v => Math.Abs(v.Gain))
                    .Select(v => new PlaceGainChartDonorItem(v.OpponentPlayer.Name, v.Gain, v.OpponentEloBefore, v.OpponentPlace, v.Weight))
                    .ToList()))
            .OrderBy(v => v.Place)
            .ToList();
    }

    /// <summary>
    /// The place bounds include the main player's place; with no items both collapse to that place.
    /// </summary>
    private int GetPlaceGainChartMinPlace(List<PlaceGainChartItem> items)
    {
        if (items.Count == 0)
        {
            return DisplayMainPlayerPlace;
        }

        return Math.Min(items.Min(v => v.Place), DisplayMainPlayerPlace);
    }

    private int GetPlaceGainChartMaxPlace(List<PlaceGainChartItem> items)
    {
        if (items.Count == 0)
        {
            return DisplayMainPlayerPlace;
        }

        return Math.Max(items.Max(v => v.Place), DisplayMainPlayerPlace);
    }

    /// <summary>
    /// The empty-list defaults of 1 and -1 give a nonzero range; BuildPlaceGainChart is only
    /// reached with items, so there these return the real extremes.
    /// </summary>
    private decimal GetPlaceGainChartMaxGain(List<PlaceGainChartItem> items)
    {
        if (items.Count == 0)
        {
            return 1m;
        }

        return items.Max(v => v.Gain);
    }

    private decimal GetPlaceGainChartMinGain(List<PlaceGainChartItem> items)
    {
        if (items.Count == 0)
        {
            return -1m;
        }

        return items.Min(v => v.Gain);
    }

    /// <summary>
    /// Clamping the display range to include zero keeps the zero axis inside the plot. For example,
    /// all-negative gains -2 and -6 display from -6 to 0.
    /// </summary>
    private decimal GetPlaceGainChartDisplayMaxGain(decimal maxGain)
    {
        return Math.Max(maxGain, 0m);
    }

    private decimal GetPlaceGainChartDisplayMinGain(decimal minGain)
    {
        return Math.Min(minGain, 0m);
    }

    /// <summary>
    /// Maps a place linearly onto x 14 to 346. For places 1 to 10, place 4 maps to 14 + 332 × 3 / 9
    /// ≈ 124.67. When there is a single place the point is centred at x 180 to avoid dividing by
    /// zero.
    /// </summary>
    private decimal GetPlaceGainChartX(int place, int minPlace, int maxPlace)
    {
        var usablePlotWidth = PlaceGainChartViewBoxWidth - PlaceGainChartPaddingLeft - PlaceGainChartPaddingRight;

        if (maxPlace <= minPlace)
        {
            return PlaceGainChartPaddingLeft + usablePlotWidth / 2;
        }

        return PlaceGainChartPaddingLeft + usablePlotWidth * (place - minPlace) / (maxPlace - minPlace);
    }

    /// <summary>
    /// Maps a gain onto y, with larger gains higher (smaller y). For a range of -5 to 10, gain 0
    /// maps to 12 + 10 / 15 × 120 = 92, gain 10 to 12 and gain -5 to 132.
    /// </summary>
    private decimal GetPlaceGainChartY(decimal gain, decimal minGain, decimal maxGain)
    {
        var usablePlotHeight = PlaceGainChartViewBoxHeight - PlaceGainChartPaddingTop - PlaceGainChartPaddingBottom;
        var normalizedMin = minGain;
        var normalizedMax = maxGain;

        // A collapsed range, which with display bounds only happens when both are 0, is widened to
        // one unit. Gain 0 then maps to the bottom edge, y 132.
        if (normalizedMax <= normalizedMin)
        {
            normalizedMax = normalizedMin + 1;
        }

        return PlaceGainChartPaddingTop + (normalizedMax - gain) / (normalizedMax - normalizedMin) * usablePlotHeight;
    }

    /// <summary>
    /// The zero line's y is clamped to the plot's vertical bounds 12 to 132.
    /// </summary>
    private decimal GetPlaceGainChartZeroY(decimal minGain, decimal maxGain)
    {
        var zeroY = GetPlaceGainChartY(0m, minGain, maxGain);
        var bottomY = PlaceGainChartViewBoxHeight - PlaceGainChartPaddingBottom;
        return Math.Clamp(zeroY, PlaceGainChartPaddingTop, bottomY);
    }

    /// <summary>
    /// Points below the middle line at y 72 open their popover upward, and points at or above it
    /// open downward, keeping popovers inside the chart.
    /// </summary>
    private string GetPlaceGainChartPopoverVerticalClass(decimal y)
    {
        var bottomY = PlaceGainChartViewBoxHeight - PlaceGainChartPaddingBottom;
        var middleY = PlaceGainChartPaddingTop + (bottomY - PlaceGainChartPaddingTop) / 2;

        return y > middleY
            ? "elo-gain-description-dialog__dot-chart-popover-top"
            : "elo-gain-description-dialog__dot-chart-popover-bottom";
    }

    /// <summary>
    /// Picks how many labels to skip as the number of items grows. Narrow screens use tighter
    /// thresholds: 7 items give a step of 2 there, while Sm and wider still use 1 up to 10 items.
    /// </summary>
    private int GetPlaceGainChartLabelStep(int totalItems)
    {
        if (CurrentBreakpoint < Breakpoint.Sm)
        {
            return totalItems switch
            {
                <= 6 => 1,
                <= 12 => 2,
                <= 18 => 3,
                _ => 4
            };
        }

        return totalItems switch
        {
            <= 10 => 1,
            <= 18 => 2,
            <= 27 => 3,
            _ => 4
        };
    }

    /// <summary>
    /// Builds an SVG path with M for the first point and L for the rest, one point per item in list
    /// order. Items are sorted by place, so the line runs left to right.
    /// </summary>
    private string GetPlaceGainChartPath(List<PlaceGainChartItem> items, decimal minGain, decimal maxGain, int minPlace, int maxPlace, Func<PlaceGainChartItem, decimal> gainSelector)
    {
        if (items.Count == 0)
        {
            return string.Empty;
        }

        return string.Join(" ", items.Select((item, index) =>
        {
            var x = GetPlaceGainChartX(item.Place, minPlace, maxPlace);
            var y = GetPlaceGainChartY(gainSelector(item), minGain, maxGain);
            var command = index == 0 ? "M" : "L";
            return $"{command} {GetSvgNumber(x)} {GetSvgNumber(y)}";
        }));
    }

    /// <summary>
    /// Closes the gain line into a polygon by dropping from the last point to the zero axis,
    /// running back to the first point's x along it and closing. The two clipped copies fill this
    /// shape above and below zero.
    /// </summary>
    private string GetPlaceGainChartAreaPath(List<PlaceGainChartItem> items, decimal minGain, decimal maxGain, int minPlace, int maxPlace, decimal zeroY, Func<PlaceGainChartItem, decimal> gainSelector)
    {
        if (items.Count == 0)
        {
            return string.Empty;
        }

        var path = GetPlaceGainChartPath(items, minGain, maxGain, minPlace, maxPlace, gainSelector);
        var lastItem = items[^1];
        var firstItem = items[0];
        var lastX = GetPlaceGainChartX(lastItem.Place, minPlace, maxPlace);
        var firstX = GetPlaceGainChartX(firstItem.Place, minPlace, maxPlace);

        return $"{path} L {GetSvgNumber(lastX)} {GetSvgNumber(zeroY)} L {GetSvgNumber(firstX)} {GetSvgNumber(zeroY)} Z";
    }

    /// <summary>
    /// Converts viewBox coordinates to percentages for absolutely positioned overlay elements. For
    /// example, (180, 72) becomes left 50% and top 46.75%.
    /// </summary>
    private string GetPlaceGainChartAbsoluteStyle(decimal x, decimal y)
    {
        var left = x / PlaceGainChartViewBoxWidth * 100;
        var top = y / PlaceGainChartViewBoxHeight * 100;

        return $"left: {left.ToString("0.##", CultureInfo.InvariantCulture)}%; top: {top.ToString("0.##", CultureInfo.InvariantCulture)}%;";
    }

    /// <summary>
    /// Returns a strip's position and size as percentages of the viewBox, plus CSS custom
    /// properties giving the chart centre and the data point as percentages within the strip. CSS
    /// can then place the popover and the dot relative to the strip itself.
    /// </summary>
    private string GetPlaceGainChartHotspotStyle(decimal leftX, decimal rightX, decimal pointX, decimal pointY, decimal chartBottomY, decimal chartCenterX, decimal chartCenterY)
    {
        var chartTopY = PlaceGainChartPaddingTop;
        var left = leftX / PlaceGainChartViewBoxWidth * 100;
        var top = chartTopY / PlaceGainChartViewBoxHeight * 100;
        var width = (rightX - leftX) / PlaceGainChartViewBoxWidth * 100;
        var height = (chartBottomY - chartTopY) / PlaceGainChartViewBoxHeight * 100;
        // A zero-width or zero-height strip would divide by zero, so those cases fall back to
        // fixed percentages.
        var popoverLeft = width == 0 ? 50m : (chartCenterX - leftX) / (rightX - leftX) * 100;
        var popoverTop = height == 0 ? 50m : (chartCenterY - chartTopY) / (chartBottomY - chartTopY) * 100;
        var pointLeft = width == 0 ? 0m : (pointX - leftX) / (rightX - leftX) * 100;
        var pointTop = height == 0 ? 0m : (pointY - chartTopY) / (chartBottomY - chartTopY) * 100;

        return $"left: {left.ToString("0.##", CultureInfo.InvariantCulture)}%; top: {top.ToString("0.##", CultureInfo.InvariantCulture)}%; width: {width.ToString("0.##", CultureInfo.InvariantCulture)}%; height: {height.ToString("0.##", CultureInfo.InvariantCulture)}%; --chart-popover-left: {popoverLeft.ToString("0.##", CultureInfo.InvariantCulture)}%; --chart-popover-top: {popoverTop.ToString("0.##", CultureInfo.InvariantCulture)}%; --chart-point-left: {pointLeft.ToString("0.##", CultureInfo.InvariantCulture)}%; --chart-point-top: {pointTop.ToString("0.##", CultureInfo.InvariantCulture)}%;";
    }

    /// <summary>
    /// Points within the left 18% of the chart anchor their popover to the left, points beyond 82%
    /// anchor it to the right, and the rest are centred. For example, x 14 is 3.89% and anchors
    /// left, while x 346 is 96.1% and anchors right.
    /// </summary>
    private string GetPlaceGainChartAnchorClass(decimal x)
    {
        var leftEdge = 18m;
        var rightEdge = 82m;
        var percentX = x / PlaceGainChartViewBoxWidth * 100;

        if (percentX < leftEdge)
        {
            return "elo-gain-description-dialog__dot-chart-anchor-left";
        }

        if (percentX > rightEdge)
        {
            return "elo-gain-description-dialog__dot-chart-anchor-right";
        }

        return "elo-gain-description-dialog__dot-chart-anchor-center";
    }

    /// <summary>
    /// SVG path data needs a dot as decimal separator, so numbers use the invariant culture, with
    /// at most two decimals and no trailing zeros.
    /// </summary>
    private string GetSvgNumber(decimal value)
    {
        return value.ToString("0.##", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Signed two-decimal gain text; zero is shown as "+0.00".
    /// </summary>
    private string GetPlaceGainValue(decimal gain)
    {
        return (gain >= 0 ? "+" : string.Empty) + gain.ToString("F2", CultureInfo.InvariantCulture);
    }

    private string GetPlaceGainDeltaClass(decimal gain)
    {
        return gain >= 0
            ? "elo-gain-description-dialog__dot-chart-delta-positive"
            : "elo-gain-description-dialog__dot-chart-delta-negative";
    }

    /// <summary>
    /// ELO and weight values drop trailing zeros, so 1500.00 shows as "1500" and a weight of 0.80
    /// as "0.8".
    /// </summary>
    private string GetPlaceGainEloValue(decimal elo)
    {
        return elo.ToString("0.##", CultureInfo.InvariantCulture);
    }

    private string GetPlaceGainWeightValue(decimal weight)
    {
        return weight.ToString("0.##", CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Rebuilds the per-opponent formula as text. The opponent's ELO goes first when the main
    /// player finished higher, as in the gain layout; otherwise, including a tied place, the main
    /// player's ELO goes first. For example, a main ELO of 1500 at place 3, an opponent ELO of 1400
    /// at place 5, weight 0.8 and gain 2.35 give "+(1400 / 1500) x 0.8 = +2.35".
    /// </summary>
    private string GetPlaceGainFormula(PlaceGainChartDonorItem donor)
    {
        var mainElo = Descriptions?.MainPlayerEloBefore ?? 0m;
        var opponentElo = donor.OpponentEloBefore;

        var mainPlayerWasHigher = DisplayMainPlayerPlace < donor.OpponentPlace;
        var firstElo = mainPlayerWasHigher ? opponentElo : mainElo;
        var secondElo = mainPlayerWasHigher ? mainElo : opponentElo;

        // The leading sign follows the gain, not which player finished higher.
        var sign = donor.Gain >= 0 ? "+" : "-";
        var eloDifference = firstElo.ToString("0.##", CultureInfo.InvariantCulture) + " / " + secondElo.ToString("0.##", CultureInfo.InvariantCulture);

        return $"{sign}({eloDifference}) x {donor.Weight.ToString("0.##", CultureInfo.InvariantCulture)} = {GetPlaceGainValue(donor.Gain)}";
    }

    /// <summary>
    /// Participants without player info are keyed by their rating row id so they still get a
    /// distinct key in normalization.
    /// </summary>
    private int GetRatingPlayerId(EloRatingByTournamentDto rating)
    {
        return rating.PlayerInfo?.PlayerId ?? rating.Id;
    }

    /// <summary>
    /// Builds one pairing. For ELO 2 types the weight comes from the distance between the two
    /// places and the total player count; other types keep weight 1. The gain comes from
    /// CalculatePairGain in doubles, and both results are converted back to decimal.
    /// </summary>
    private EloDifferenceDescription ConvertEloRatingToDescription(EloRatingByTournamentDto opponentEloRatingByTournament, decimal mainPlayerEloBefore, int mainPlayerPlace, int totalPlayers)
    {
        var weight = 1.0;
        if (IsElo2)
        {
            var pairDistance = Elo2TauFormula.CalculatePairDistance(mainPlayerPlace, opponentEloRatingByTournament.Place);
            weight = Elo2TauFormula.CalculatePairWeight(pairDistance, totalPlayers);
        }

        // CalculatePairGain receives the two pre-tournament ELO values, the two places and the
        // effective player count; the weight computed above is not passed to it.
        var gain = Elo2TauFormula.CalculatePairGain(
            (double)mainPlayerEloBefore,
            (double)opponentEloRatingByTournament.EloBefore,
            mainPlayerPlace,
            opponentEloRatingByTournament.Place,
            totalPlayers
        );

        // Casting a double to decimal throws OverflowException for NaN, infinities or out-of-range
        // values, so whatever the formulas return must be finite for the dialog to load.
        return new EloDifferenceDescription(
            opponentEloRatingByTournament.PlayerInfo ?? MafiaPlayerInfoDto.NullPlayerDto,
            opponentEloRatingByTournament.EloBefore,
            opponentEloRatingByTournament.Place,
            (decimal)gain,
            (decimal)weight
        );
    }
}

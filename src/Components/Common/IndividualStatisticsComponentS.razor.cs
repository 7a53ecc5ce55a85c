/*
 * Renders one player's statistics card: a block of summary rows (tenure, current, peak and
 * twelve-month Elo, tournament count, average relative place), followed by a tab strip with a
 * breakdown for each role. Each summary value gets a Success or Error color by comparing it with
 * PlayerStatisticsToCompare. When there is no comparison player, the player is compared with
 * itself, so the color comes out Success. Where GlobalStatistics holds a matching distribution,
 * GetTopPositionInGlobalStatistics ranks the value, and the resulting tier supplies a MudBadge's
 * text, CSS class and visibility. The tabs pass per-role slices to
 * IndividualRoleStatisticsComponent and keep the chosen tab in SelectedRoleIndex.
 */
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Models.DTOs.GlobalStatistics;
using Microsoft.AspNetCore.Components;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Common;

/// <summary>
/// This class supplies only markup. PlayerStatistics, PlayerStatisticsToCompare, GlobalStatistics,
/// SelectedRoleIndex and SearchPlayerGamesUrlPrefix are not declared here, so they come from
/// BaseIndividualStatisticsComponent, and every value shown is read from them at render time.
/// </summary>
public class IndividualStatisticsComponentS : BaseIndividualStatisticsComponent
{
    /// <summary>
    /// This method rebuilds the whole tree on each render, so tiers, tenure, colors and badge
    /// visibility are recomputed from the current data every time and nothing is cached between
    /// renders. The integer passed to each Open/Add call is a Blazor sequence number, which the
    /// diffing algorithm uses to match nodes across renders. Each one must stay a fixed literal
    /// tied to its source position: renumbering, computing or reusing them could make the renderer
    /// pair the wrong nodes. PlayerStatistics is dereferenced with no null test, so it must be set
    /// before the first render.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // The outer stack has zero spacing and holds the six summary rows. The tab strip opened
        // further down is a sibling of this stack, not a child of it.
        __builder.OpenComponent<MudBlazor.MudStack>(0);
        __builder.AddComponentParameter(1, "Spacing", (object)0);
        __builder.AddAttribute(2, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
            // Row one shows tenure. It is a horizontal stack with a bold label, then a badge
            // wrapping the tenure text.
            __builder2.OpenComponent<MudBlazor.MudStack>(3);
            __builder2.AddComponentParameter(4, "Row", (object)true);
            __builder2.AddComponentParameter(5, "AlignItems", (object)new System.Nullable<MudBlazor.AlignItems>(MudBlazor.AlignItems.Center));
            __builder2.AddAttribute(6, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) => {
                __builder3.OpenComponent<MudBlazor.MudText>(7);
                __builder3.AddComponentParameter(8, "Typo", (object)MudBlazor.Typo.body2);
                __builder3.AddComponentParameter(9, "Style", (object)"font-weight: bold;");
                __builder3.AddAttribute(10, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                    __builder4.AddMarkupContent(11, "Стаж:");
                }));
                __builder3.CloseComponent();
                // Badge defaults are empty text, no class and hidden. These are what render when
                // GlobalStatistics or its start-year distribution is null, so a missing
                // distribution hides the badge rather than failing.
                string topPercentText = "";
                string topPositionClass = "";
                bool visible = false;
                // The null-conditional guard covers both a missing GlobalStatistics and a missing
                // start-year table, and either one skips ranking entirely.
                if (GlobalStatistics?.YearStartedGlobalStatistics != null)
                {
                    // The start-year table holds int values keyed by tier, so it is copied into a
                    // double-valued dictionary with the same keys before ranking. The ranked value
                    // is the year of the first game, passed with a final argument of false; the
                    // Elo lookups below pass true instead. When FirstGameDate is null, the current
                    // year is ranked in its place, even though yearsPlayed below drops to 0 for
                    // the same player.
                    GlobalStatisticsTopEnum topPosition = GlobalStatistics.YearStartedGlobalStatistics.ToDictionary((KeyValuePair<GlobalStatisticsTopEnum, int> v) => v.Key, (KeyValuePair<GlobalStatisticsTopEnum, int> v) => (double)v.Value).GetTopPositionInGlobalStatistics((double)(PlayerStatistics.FirstGameDate ?? DateTime.Now).Year, false);

                    // The same tier feeds both the badge text and its CSS class, so the two always
                    // describe the same ranking. The false passed to
                    // GetTopPositionInGlobalStatistics is the same as in every other row of this
                    // card.
                    topPercentText = CommonMafiaExtensions.ConvertTopPercentToString(topPosition);
                    topPositionClass = CommonMafiaExtensions.GetClassForTopPosition(topPosition, false);

                    // Percent100 is the only tier that keeps the badge hidden. Any other tier
                    // shows the text and class computed just above.
                    if (topPosition != GlobalStatisticsTopEnum.Percent100)
                    {
                        visible = true;
                    }
                }

                // Tenure is measured in fractional years: whole days between the first game and
                // today, divided by 365, with leap days ignored. For example, 1095 days gives 3.0,
                // and 1000 days gives about 2.74, which the F1 format below shows as 2.7. A
                // missing first-game date gives 0.0.
                double yearsPlayed = PlayerStatistics.FirstGameDate.HasValue
                    ? (DateTime.Today - PlayerStatistics.FirstGameDate.Value).Days / 365.0
                    : 0.0;
                // This is the same measure for the comparison player, using a pattern match so
                // that a null comparison player and a null date both give 0.0. In that case any
                // non-negative tenure of the displayed player passes the >= test below and shows
                // Success.
                double compareYearsPlayed = PlayerStatisticsToCompare?.FirstGameDate is DateTime compareFirstGameDate
                    ? (DateTime.Today - compareFirstGameDate).Days / 365.0
                    : 0.0;

                // The badge overlaps the top-right corner of the tenure text. Its Content,
                // BadgeClass and Visible take the three tier values computed above, so a hidden
                // badge still receives the empty strings.
                __builder3.OpenComponent<MudBlazor.MudBadge>(12);
                __builder3.AddComponentParameter(13, "Content", (object)topPercentText);
                __builder3.AddComponentParameter(14, "Visible", (object)visible);
                __builder3.AddComponentParameter(15, "Overlap", (object)true);
                __builder3.AddComponentParameter(16, "BadgeClass", (object)topPositionClass);
                __builder3.AddComponentParameter(17, "Origin", (object)MudBlazor.Origin.TopRight);
                __builder3.AddAttribute(18, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                    __builder4.OpenComponent<MudBlazor.MudText>(19);
                    __builder4.AddComponentParameter(20, "Typo", (object)MudBlazor.Typo.subtitle2);
                    // Ties count as Success. For example, 2.5 years against a comparison player's
                    // 4.0 gives Error, and 4.0 against 4.0 gives Success. With an unknown
                    // first-game date, 0.0 is compared, so the result depends only on the
                    // comparison player's tenure.
                    __builder4.AddComponentParameter(21, "Color",
                        (object)(yearsPlayed >= compareYearsPlayed
                            ? Color.Success
                            : Color.Error));
                    __builder4.AddAttribute(22, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder
                        __builder5) =>
                    {
                        // The text depends only on whether the date is known. A known date shows
                        // tenure and the start date in parentheses, and an unknown date shows the
                        // unknown label; the color rule above still applies in both cases.
                        if (PlayerStatistics.FirstGameDate.HasValue)
                        {
                            Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder6 = __builder5;
                            int mseq = 23;
                            // The F1 tenure and the yyyy-MM-dd date are formatted through string
                            // interpolation, so the decimal separator follows the current culture.
                            // The opening parenthesis is left unclosed here because the next node
                            // supplies the optional suffix and the closing bracket.
                            __builder6.AddContent(mseq,
                                $"{yearsPlayed:F1}+ лет (с {PlayerStatistics.FirstGameDate.Value:yyyy-MM-dd}");
                            // The "or earlier" suffix is added only when the first game's year
                            // equals the year tested here; every other year gets just the closing
                            // parenthesis.
                            __builder5.AddContent(24,
                                ((PlayerStatistics.FirstGameDate.Value.Year == 2016) ? " или раньше" : string.Empty) +
                                ")");
                        }
                        else
                        {
                            // The unknown-date branch adds plain text only. Tenure here is 0.0, so
                            // it shows Success only if the comparison tenure is also 0.0 or there
                            // is no comparison player.
                            __builder5.AddContent(25, "Неизвестно");
                        }
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
            // This is a literal whitespace text node between rows. It takes its own sequence
            // number, so removing it would not shift the neighbouring numbers, which stay fixed.
            __builder2.AddMarkupContent(26, "\n    ");
            // Row two shows the current overall Elo. The wrapping stack is emitted even when the
            // guard inside fails, so a player without a current-Elo tournament gets an empty row
            // in the layout.
            __builder2.OpenComponent<MudBlazor.MudStack>(27);
            __builder2.AddComponentParameter(28, "Row", (object)true);
            __builder2.AddComponentParameter(29, "Class", (object)"d-flex flex-wrap");
            __builder2.AddComponentParameter(30, "Spacing", (object)3);
            __builder2.AddComponentParameter(31, "AlignItems", (object)new System.Nullable<MudBlazor.AlignItems>(MudBlazor.AlignItems.Center));
            __builder2.AddAttribute(32, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) => {
                // The label and value render only when both the current Elo record and its
                // tournament exist. The tooltip needs the tournament name, and the EloAfter reads
                // further down rely on CurrentElo being non-null, which this test also ensures.
                if (PlayerStatistics.GlobalCurrentAndMaxElo?.CurrentElo?.Tournament != null)
                {
                    __builder3.OpenComponent<MudBlazor.MudTooltip>(33);
                    // The tooltip text is the "after" word followed by the tournament name
                    // attached to the current Elo record. It appears on hover over the whole
                    // label-and-value stack.
                    __builder3.AddComponentParameter(34, "Text",
                        (object)("После " + PlayerStatistics.GlobalCurrentAndMaxElo.CurrentElo.Tournament.Name));
                    __builder3.AddAttribute(35, "ChildContent",
                        (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                        {
                            __builder4.OpenComponent<MudBlazor.MudStack>(36);
                            __builder4.AddComponentParameter(37, "Row", (object)true);
                            __builder4.AddComponentParameter(38, "AlignItems",
                                (object)new System.Nullable<MudBlazor.AlignItems>(MudBlazor.AlignItems.Center));
                            __builder4.AddAttribute(39, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) =>
                            {
                                __builder5.OpenComponent<MudBlazor.MudText>(40);
                                __builder5.AddComponentParameter(41, "Typo", (object)MudBlazor.Typo.body2);
                                __builder5.AddComponentParameter(42, "Style", (object)"font-weight: bold;");
                                __builder5.AddAttribute(43, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder6) =>
                                {
                                    __builder6.AddMarkupContent(44, "Текущий Elo:");
                                }));
                                __builder5.CloseComponent();
                                string badgeContent = "";
                                string className = "";
                                bool visible = false;
                                // This is read once, before the badge content, so the nested
                                // render fragments below use the same captured value. It is null
                                // when there is no comparison player, no overall Elo for them, or
                                // no current Elo record.
                                decimal? compareEloAfter = PlayerStatisticsToCompare?.GlobalCurrentAndMaxElo?.CurrentElo?.EloAfter;
                                // The badge defaults declared just above remain empty and hidden
                                // when the overall Elo distribution is missing.
                                if (GlobalStatistics?.TotalEloGlobalStatistics != null)
                                {
                                    // The total-Elo distribution is passed as it is, without the
                                    // int-to-double copy used for start year. The player's
                                    // EloAfter is cast to double and ranked with a final argument
                                    // of true.
                                    GlobalStatisticsTopEnum val2 = GlobalStatistics.TotalEloGlobalStatistics.GetTopPositionInGlobalStatistics((double)PlayerStatistics.GlobalCurrentAndMaxElo.CurrentElo.EloAfter, true);

                                    badgeContent = CommonMafiaExtensions.ConvertTopPercentToString(val2);
                                    className = CommonMafiaExtensions.GetClassForTopPosition(val2, false);

                                    // As with tenure, only a tier other than Percent100 makes the
                                    // badge visible.
                                    if (val2 != GlobalStatisticsTopEnum.Percent100)
                                    {
                                        visible = true;
                                    }
                                }

                                // The badge wraps the Elo value and overlaps its top-right corner,
                                // using the text, class and visibility computed from the total-Elo
                                // tier.
                                __builder5.OpenComponent<MudBlazor.MudBadge>(45);
                                __builder5.AddComponentParameter(46, "Content", (object)badgeContent);
                                __builder5.AddComponentParameter(47, "Visible", (object)visible);
                                __builder5.AddComponentParameter(48, "Overlap", (object)true);
                                __builder5.AddComponentParameter(49, "BadgeClass", (object)className);
                                __builder5.AddComponentParameter(50, "Origin", (object)MudBlazor.Origin.TopRight);
                                __builder5.AddAttribute(51, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder6) =>
                                {
                                    __builder6.OpenComponent<MudBlazor.MudText>(52);
                                    __builder6.AddComponentParameter(53, "Typo", (object)MudBlazor.Typo.subtitle2);
                                    Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder7 = __builder6;
                                    int mseq = 54;
                                    string attributeName = "Color";
                                    decimal eloAfter = PlayerStatistics.GlobalCurrentAndMaxElo.CurrentElo.EloAfter;
                                    decimal? val = compareEloAfter;
                                    // When the comparison value is null, the player's own EloAfter
                                    // is substituted, so the test becomes x >= x and yields
                                    // Success. For example, 1530 against 1600 gives Error, while
                                    // 1600 against 1530, or no comparison at all, gives Success.
                                    __builder7.AddComponentParameter(mseq, attributeName,
                                        (object)((eloAfter >= (val.HasValue ? val.GetValueOrDefault() : PlayerStatistics.GlobalCurrentAndMaxElo.CurrentElo.EloAfter))
                                            ? Color.Success
                                            : Color.Error));
                                    __builder6.AddAttribute(55, "ChildContent",
                                        (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder7) =>
                                        {
                                            // The decimal is added as content without a format
                                            // string, so it renders in the decimal's default
                                            // string form, including any trailing zeros its scale
                                            // carries.
                                            __builder7.AddContent(56, PlayerStatistics.GlobalCurrentAndMaxElo.CurrentElo.EloAfter);
                                        }));
                                    __builder6.CloseComponent();
                                }));
                                __builder5.CloseComponent();
                            }));
                            __builder4.CloseComponent();
                        }));
                    __builder3.CloseComponent();
                }
            }));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(57, "\n    ");
            __builder2.OpenComponent<MudBlazor.MudStack>(58);
            __builder2.AddComponentParameter(59, "Row", (object)true);
            __builder2.AddComponentParameter(60, "Class", (object)"d-flex flex-wrap");
            __builder2.AddComponentParameter(61, "Spacing", (object)3);
            __builder2.AddComponentParameter(62, "AlignItems", (object)new System.Nullable<MudBlazor.AlignItems>(MudBlazor.AlignItems.Center));
            __builder2.AddAttribute(63, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) => {
                // Row three shows the peak overall Elo. It uses the same guard and tooltip pattern
                // as the current-Elo row but reads MaxElo. There is no global ranking for it, so
                // no badge wraps this value.
                if (PlayerStatistics.GlobalCurrentAndMaxElo?.MaxElo?.Tournament != null)
                {
                    __builder3.OpenComponent<MudBlazor.MudTooltip>(64);
                    __builder3.AddComponentParameter(65, "Text",
                        (object)("После " + PlayerStatistics.GlobalCurrentAndMaxElo.MaxElo.Tournament.Name));
                    __builder3.AddAttribute(66, "ChildContent",
                        (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                        {
                            __builder4.OpenComponent<MudBlazor.MudStack>(67);
                            __builder4.AddComponentParameter(68, "Row", (object)true);
                            __builder4.AddComponentParameter(69, "AlignItems",
                                (object)new System.Nullable<MudBlazor.AlignItems>(MudBlazor.AlignItems.Center));
                            __builder4.AddAttribute(70, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) =>
                            {
                                __builder5.OpenComponent<MudBlazor.MudText>(71);
                                __builder5.AddComponentParameter(72, "Typo", (object)MudBlazor.Typo.body2);
                                __builder5.AddComponentParameter(73, "Style", (object)"font-weight: bold;");
                                __builder5.AddAttribute(74, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder6) =>
                                {
                                    __builder6.AddMarkupContent(75, "Максимум Elo:");
                                }));
                                __builder5.CloseComponent();
                                // This is the comparison player's peak Elo. It is null when any
                                // link from PlayerStatisticsToCompare down to MaxElo is missing.
                                decimal? compareMaxEloAfter = PlayerStatisticsToCompare?.GlobalCurrentAndMaxElo?.MaxElo?.EloAfter;
                                __builder5.OpenComponent<MudBlazor.MudText>(76);
                                __builder5.AddComponentParameter(77, "Typo", (object)MudBlazor.Typo.subtitle2);
                                Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder6 = __builder5;
                                int mseq = 78;
                                string attributeName = "Color";
                                decimal eloAfter2 = PlayerStatistics.GlobalCurrentAndMaxElo.MaxElo.EloAfter;
                                decimal? val2 = compareMaxEloAfter;
                                // This uses the same self-fallback as the current-Elo row: with no
                                // comparison peak, the player's own MaxElo is compared with itself
                                // and shows Success. For example, a peak of 1700 against a
                                // comparison peak of 1750 gives Error.
                                __builder6.AddComponentParameter(mseq, attributeName,
                                    (object)((eloAfter2 >= (val2.HasValue ? val2.GetValueOrDefault() : PlayerStatistics.GlobalCurrentAndMaxElo.MaxElo.EloAfter))
                                        ? Color.Success
                                        : Color.Error));
                                __builder5.AddAttribute(79, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder6) =>
                                {
                                    // The peak value renders in its default decimal form, directly
                                    // inside the colored text, with no badge around it.
                                    __builder6.AddContent(80, PlayerStatistics.GlobalCurrentAndMaxElo.MaxElo.EloAfter);
                                }));
                                __builder5.CloseComponent();
                            }));
                            __builder4.CloseComponent();
                        }));
                    __builder3.CloseComponent();
                }
            }));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(81, "\n    ");
            __builder2.OpenComponent<MudBlazor.MudStack>(82);
            __builder2.AddComponentParameter(83, "Row", (object)true);
            __builder2.AddComponentParameter(84, "Class", (object)"d-flex flex-wrap");
            __builder2.AddComponentParameter(85, "Spacing", (object)3);
            __builder2.AddComponentParameter(86, "AlignItems", (object)new System.Nullable<MudBlazor.AlignItems>(MudBlazor.AlignItems.Center));
            __builder2.AddAttribute(87, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) => {
                // Row four shows the twelve-month Elo. It mirrors the current-Elo row, but reads
                // LastYearCurrentAndMaxElo.CurrentElo for the guard, tooltip, value and
                // comparison.
                if (PlayerStatistics.LastYearCurrentAndMaxElo?.CurrentElo?.Tournament != null)
                {
                    __builder3.OpenComponent<MudBlazor.MudTooltip>(88);
                    __builder3.AddComponentParameter(89, "Text",
                        (object)("После " + PlayerStatistics.LastYearCurrentAndMaxElo.CurrentElo.Tournament.Name));
                    __builder3.AddAttribute(90, "ChildContent",
                        (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                        {
                            __builder4.OpenComponent<MudBlazor.MudStack>(91);
                            __builder4.AddComponentParameter(92, "Row", (object)true);
                            __builder4.AddComponentParameter(93, "AlignItems",
                                (object)new System.Nullable<MudBlazor.AlignItems>(MudBlazor.AlignItems.Center));
                            __builder4.AddAttribute(94, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) =>
                            {
                                __builder5.OpenComponent<MudBlazor.MudText>(95);
                                __builder5.AddComponentParameter(96, "Typo", (object)MudBlazor.Typo.body2);
                                __builder5.AddComponentParameter(97, "Style", (object)"font-weight: bold;");
                                __builder5.AddAttribute(98, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder6) =>
                                {
                                    __builder6.AddMarkupContent(99, "Elo за 12 месяцев:");
                                }));
                                __builder5.CloseComponent();
                                string badgeContent = "";
                                string className = "";
                                bool visible = false;
                                // This is the comparison player's twelve-month current Elo. It is
                                // null when there is no comparison player or they have no such
                                // record.
                                decimal? compareLastYearEloAfter = PlayerStatisticsToCompare?.LastYearCurrentAndMaxElo?.CurrentElo?.EloAfter;
                                if (GlobalStatistics?.LastYearEloGlobalStatistics != null)
                                {
                                    // Ranking uses LastYearEloGlobalStatistics with a final
                                    // argument of true, the same as the total-Elo row. The guard
                                    // at the top of this row ensures CurrentElo is non-null here.
                                    GlobalStatisticsTopEnum val3 = GlobalStatistics.LastYearEloGlobalStatistics.GetTopPositionInGlobalStatistics((double)PlayerStatistics.LastYearCurrentAndMaxElo.CurrentElo.EloAfter, true);

                                    badgeContent = CommonMafiaExtensions.ConvertTopPercentToString(val3);
                                    className = CommonMafiaExtensions.GetClassForTopPosition(val3, false);

                                    // Percent100 again leaves the twelve-month badge hidden, while
                                    // its empty defaults still reach the badge parameters.
                                    if (val3 != GlobalStatisticsTopEnum.Percent100)
                                    {
                                        visible = true;
                                    }
                                }

                                __builder5.OpenComponent<MudBlazor.MudBadge>(100);
                                __builder5.AddComponentParameter(101, "Content", (object)badgeContent);
                                __builder5.AddComponentParameter(102, "Visible", (object)visible);
                                __builder5.AddComponentParameter(103, "Overlap", (object)true);
                                __builder5.AddComponentParameter(104, "BadgeClass", (object)className);
                                __builder5.AddComponentParameter(105, "Origin", (object)MudBlazor.Origin.TopRight);
                                __builder5.AddAttribute(106, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder6) =>
                                {
                                    __builder6.OpenComponent<MudBlazor.MudText>(107);
                                    __builder6.AddComponentParameter(108, "Typo", (object)MudBlazor.Typo.subtitle2);
                                    Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder7 = __builder6;
                                    int mseq = 109;
                                    string attributeName = "Color";
                                    decimal eloAfter3 = PlayerStatistics.LastYearCurrentAndMaxElo.CurrentElo.EloAfter;
                                    decimal? val3 = compareLastYearEloAfter;
                                    // This is the twelve-month comparison, with Success on ties or
                                    // when no comparison value exists. For example, 1480 against
                                    // 1520 gives Error.
                                    __builder7.AddComponentParameter(mseq, attributeName,
                                        (object)((eloAfter3 >= (val3.HasValue ? val3.GetValueOrDefault() : PlayerStatistics.LastYearCurrentAndMaxElo.CurrentElo.EloAfter))
                                            ? Color.Success
                                            : Color.Error));
                                    __builder6.AddAttribute(110, "ChildContent",
                                        (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder7) =>
                                        {
                                            __builder7.AddContent(111, PlayerStatistics.LastYearCurrentAndMaxElo.CurrentElo.EloAfter);
                                        }));
                                    __builder6.CloseComponent();
                                }));
                                __builder5.CloseComponent();
                            }));
                            __builder4.CloseComponent();
                        }));
                    __builder3.CloseComponent();
                }
            }));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(112, "\n    ");
            // Row five shows the tournament count. Unlike the Elo rows, it has no guard and no
            // badge, so it always renders for a non-null PlayerStatistics.
            __builder2.OpenComponent<MudBlazor.MudStack>(113);
            __builder2.AddComponentParameter(114, "Row", (object)true);
            __builder2.AddComponentParameter(115, "Class", (object)"d-flex flex-wrap align-items-center");
            __builder2.AddComponentParameter(116, "Spacing", (object)1);
            __builder2.AddAttribute(117, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) =>
            {
                __builder3.OpenComponent<MudBlazor.MudText>(118);
                __builder3.AddComponentParameter(119, "Typo", (object)MudBlazor.Typo.body2);
                __builder3.AddComponentParameter(120, "Style", (object)"font-weight: bold;");
                __builder3.AddAttribute(121, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                {
                    __builder4.AddMarkupContent(122, "Количество турниров:");
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(123, "\n        ");
                __builder3.OpenComponent<MudBlazor.MudText>(124);
                __builder3.AddComponentParameter(125, "Typo", (object)MudBlazor.Typo.subtitle2);
                // The coalescing operator falls back to the player itself, so with no comparison
                // player the count is compared with itself and shows Success. Otherwise, at least
                // as many tournaments as the comparison player is Success: for example, 12 against
                // 15 gives Error and 15 against 15 gives Success.
                __builder3.AddComponentParameter(126, "Color",
                    (object)((PlayerStatistics.TotalTournamentsCount >=
                              (PlayerStatisticsToCompare ?? PlayerStatistics).TotalTournamentsCount)
                        ? Color.Success
                        : Color.Error));
                __builder3.AddAttribute(127, "ChildContent",
                    (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                    {
                        // The text renders as "count (X)", where X is TournamentsByOrganization in
                        // its default string form. The closing parenthesis node also carries
                        // trailing whitespace.
                        __builder4.AddContent(128, PlayerStatistics.TotalTournamentsCount);
                        __builder4.AddContent(129, " (");
                        __builder4.AddContent(130, PlayerStatistics.TournamentsByOrganization);
                        __builder4.AddMarkupContent(131, ")\n        ");
                    }));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(132, "\n    ");
            // Row six shows the average relative place: a bold label, an info button with an
            // explanatory tooltip, then a badge around the value.
            __builder2.OpenComponent<MudBlazor.MudStack>(133);
            __builder2.AddComponentParameter(134, "Row", (object)true);
            __builder2.AddComponentParameter(135, "Class", (object)"d-flex flex-wrap align-items-center");
            __builder2.AddComponentParameter(136, "Spacing", (object)1);
            __builder2.AddAttribute(137, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) =>
            {
                __builder3.OpenComponent<MudBlazor.MudText>(138);
                __builder3.AddComponentParameter(139, "Typo", (object)MudBlazor.Typo.body2);
                __builder3.AddComponentParameter(140, "Style", (object)"font-weight: bold;");
                __builder3.AddAttribute(141, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                {
                    __builder4.AddMarkupContent(142, "Среднее место на турнирах 30+:");
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(143, "\n        ");
                // The tooltip explains the metric as finishing place divided by field size,
                // expressed as a percent. For example, 5th of 50 gives 5/50 = 10%, and 1st of 30
                // gives about 3.33%, so a lower value is a better result.
                __builder3.OpenComponent<MudBlazor.MudTooltip>(144);
                __builder3.AddAttribute(145, "TooltipContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                    __builder4.AddMarkupContent(146,
                        "<div>\n                    Если турнир на 100 человек, у игрока на 1ом месте будет 1%, на 5ом - 5%.<br>\n                    Если турнир на 50 человек, у игрока на 1ом месте будет 2%, на 5ом - 10%.<br>\n                    Если турнир на 30 человек, у игрока на 1ом месте будет 3.33%, на 5ом - 16.66%.\n                </div>");
                }));
                __builder3.AddAttribute(147, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                {
                    __builder4.OpenComponent<MudBlazor.MudIconButton>(148);
                    // The icon is passed as raw SVG path markup, which MudBlazor renders inside
                    // the button's svg element; it is a string value, not a component.
                    __builder4.AddComponentParameter(149, "Icon",
                        (object)"<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M11 7h2v2h-2zm0 4h2v6h-2zm1-9C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm0 18c-4.41 0-8-3.59-8-8s3.59-8 8-8 8 3.59 8 8-3.59 8-8 8z\"/>");
                    __builder4.AddComponentParameter(150, "Size", (object)MudBlazor.Size.Small);
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
                // These are badge defaults again, left empty and hidden when the average-place
                // distribution is missing.
                string badgeContent = "";
                string className = "";
                bool visible = false;
                if (GlobalStatistics?.AverageRelativePlaceGlobalStatistics != null)
                {
                    // The value is shown with a percent sign below, but it is divided by 100
                    // before ranking. For example, 12.5 is ranked as 0.125 while the label reads
                    // 12.50%. The final argument is false, the same as for start year and unlike
                    // the Elo rows.
                    GlobalStatisticsTopEnum val4 = GlobalStatistics.AverageRelativePlaceGlobalStatistics.GetTopPositionInGlobalStatistics((double)PlayerStatistics.AverageRelativePlace / 100.0, false);

                    badgeContent = CommonMafiaExtensions.ConvertTopPercentToString(val4);
                    className = CommonMafiaExtensions.GetClassForTopPosition(val4, false);

                    if (val4 != GlobalStatisticsTopEnum.Percent100)
                    {
                        visible = true;
                    }
                }

                __builder3.OpenComponent<MudBlazor.MudBadge>(151);
                __builder3.AddComponentParameter(152, "Content", (object)badgeContent);
                __builder3.AddComponentParameter(153, "Visible", (object)visible);
                __builder3.AddComponentParameter(154, "Overlap", (object)true);
                __builder3.AddComponentParameter(155, "BadgeClass", (object)className);
                // This badge is anchored TopCenter, unlike the TopRight used by the tenure and Elo
                // badges.
                __builder3.AddComponentParameter(156, "Origin", (object)MudBlazor.Origin.TopCenter);
                __builder3.AddAttribute(157, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                {
                    __builder4.OpenComponent<MudBlazor.MudText>(158);
                    __builder4.AddComponentParameter(159, "Typo", (object)MudBlazor.Typo.subtitle2);
                    // The comparison is reversed because a lower place is better, so the test is
                    // <=. For example, 8.00 against a comparison 12.50 is Success, and 15.00
                    // against 12.50 is Error. With no comparison player, the value is compared
                    // with itself and shows Success.
                    __builder4.AddComponentParameter(160, "Color",
                        (object)((PlayerStatistics.AverageRelativePlace <=
                                  (PlayerStatisticsToCompare ?? PlayerStatistics).AverageRelativePlace)
                            ? Color.Success
                            : Color.Error));
                    __builder4.AddAttribute(161, "ChildContent",
                        (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) =>
                        {
                            // F2 fixes two decimals using the current culture's separator.
                            // AverageRelativePlaceByOrganization follows in parentheses in its
                            // default string form.
                            __builder5.AddContent(162, PlayerStatistics.AverageRelativePlace.ToString("F2"));
                            __builder5.AddContent(163, "% (");
                            __builder5.AddContent(164, PlayerStatistics.AverageRelativePlaceByOrganization);
                            __builder5.AddMarkupContent(165, ")\n            ");
                        }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
        __builder.AddMarkupContent(166, "\n");
        // The tab strip sits under the summary block, with headers at the bottom. The headers
        // wrap, spread across the full width, and are at least 50px wide.
        __builder.OpenComponent<MudBlazor.MudTabs>(167);
        __builder.AddComponentParameter(168, "Position", (object)MudBlazor.Position.Bottom);
        __builder.AddComponentParameter(169, "MinimumTabWidth", (object)"50px");
        __builder.AddComponentParameter(170, "Outlined", (object)true);
        __builder.AddComponentParameter(171, "PanelClass", (object)"pl-4");
        __builder.AddComponentParameter(172, "TabHeaderClass", (object)"d-flex flex-wrap justify-space-between");
        __builder.AddComponentParameter(173, "Style", (object)"width:100%;");
        // Together with the callback on the next line, this binds the active tab to
        // SelectedRoleIndex in both directions. Panel indices follow declaration order: 0 for all
        // roles, 1 citizen, 2 sheriff, 3 mafia and 4 don. Reordering the panels therefore changes
        // which role a stored index selects.
        __builder.AddComponentParameter(174, "ActivePanelIndex", (object)SelectedRoleIndex);
        // The callback writes the user's tab choice back to SelectedRoleIndex. It is created with
        // this component as the receiver, so the change is handled by this component rather than
        // by the tabs.
        __builder.AddComponentParameter(175, "ActivePanelIndexChanged", (object)EventCallback.Factory.Create<int>(this, __value => SelectedRoleIndex = __value));
        __builder.AddAttribute(176, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder2) => {
            // Each panel pairs a TabContent header, made of an icon stacked above a label in the
            // same color, with ChildContent holding one IndividualRoleStatisticsComponent.
            __builder2.OpenComponent<MudBlazor.MudTabPanel>(177);
            __builder2.AddAttribute(178, "TabContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) =>
            {
                __builder3.OpenComponent<MudBlazor.MudStack>(179);
                __builder3.AddComponentParameter(180, "Spacing", (object)0);
                __builder3.AddAttribute(181, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                {
                    __builder4.OpenComponent<MudBlazor.MudIcon>(182);
                    __builder4.AddComponentParameter(183, "Icon",
                        (object)"<g fill-rule=\"evenodd\"><path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 3v8h8V3H3zm6 6H5V5h4v4zm-6 4v8h8v-8H3zm6 6H5v-4h4v4zm4-16v8h8V3h-8zm6 6h-4V5h4v4zm-6 4v8h8v-8h-8zm6 6h-4v-4h4v4z\"/></g>");
                    __builder4.AddComponentParameter(184, "Color", (object)Color.Primary);
                    __builder4.AddComponentParameter(185, "Class", (object)"align-self-center");
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(186, "\n                ");
                    __builder4.OpenComponent<MudBlazor.MudText>(187);
                    __builder4.AddComponentParameter(188, "Typo", (object)MudBlazor.Typo.body2);
                    __builder4.AddComponentParameter(189, "Align", (object)MudBlazor.Align.Center);
                    __builder4.AddComponentParameter(190, "Color", (object)Color.Primary);
                    __builder4.AddAttribute(191, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) =>
                    {
                        __builder5.AddMarkupContent(192, "Все роли");
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
            }));
            __builder2.AddAttribute(193, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) => {
                // The all-roles panel passes the combined statistics and the comparison slice.
                // Only this panel also receives citizen-plus-sheriff game counts for both players.
                __builder3.OpenComponent<IndividualRoleStatisticsComponent>(194);
                __builder3.AddComponentParameter(195, "SearchPlayerGamesUrlPrefix", (object)SearchPlayerGamesUrlPrefix);
                __builder3.AddComponentParameter(196, "Statistics", (object)PlayerStatistics.AllRoleStatistics);
                __builder3.AddComponentParameter(197, "GlobalStatistics", (object)GlobalStatistics);
                __builder3.AddComponentParameter(198, "StatisticsToCompare", (object)(PlayerStatisticsToCompare?.AllRoleStatistics));
                // Missing role statistics count as zero games. For example, 40 citizen games and
                // 12 sheriff games give 52, and 40 citizen games with no sheriff statistics give
                // 40.
                __builder3.AddComponentParameter(199, "CountSheriffAndCitizen",
                    (object)((PlayerStatistics.CitizenRoleStatistics?.GamesCount ?? 0) +
                             (PlayerStatistics.SheriffRoleStatistics?.GamesCount ?? 0)));
                Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4 = __builder3;
                int mseq = 200;
                string attributeName = "CountSheriffAndCitizenToCompare";
                int val;
                // This is the comparison player's citizen game count. It is 0 when there is no
                // comparison player or no citizen statistics for them.
                if (PlayerStatisticsToCompare == null)
                {
                    val = 0;
                }
                else
                {
                    IndividualPlayerStatisticsDto playerStatisticsToCompare = PlayerStatisticsToCompare;
                    val = ((playerStatisticsToCompare != null)
                        ? (playerStatisticsToCompare.CitizenRoleStatistics?.GamesCount ?? 0)
                        : 0);
                }

                // The comparison player's sheriff games are added, also defaulting to 0, so the
                // parameter is 0 whenever there is no comparison player.
                __builder4.AddComponentParameter(mseq, attributeName,
                    (object)(val + (PlayerStatisticsToCompare?.SheriffRoleStatistics?.GamesCount ?? 0)));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(201, "\n    ");
            __builder2.OpenComponent<MudBlazor.MudTabPanel>(202);
            __builder2.AddAttribute(203, "TabContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) =>
            {
                __builder3.OpenComponent<MudBlazor.MudStack>(204);
                __builder3.AddComponentParameter(205, "Spacing", (object)0);
                __builder3.AddAttribute(206, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                {
                    __builder4.OpenComponent<MudBlazor.MudIcon>(207);
                    __builder4.AddComponentParameter(208, "Icon",
                        (object)"<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M1 21h4V9H1v12zm22-11c0-1.1-.9-2-2-2h-6.31l.95-4.57.03-.32c0-.41-.17-.79-.44-1.06L14.17 1 7.59 7.59C7.22 7.95 7 8.45 7 9v10c0 1.1.9 2 2 2h9c.83 0 1.54-.5 1.84-1.22l3.02-7.05c.09-.23.14-.47.14-.73v-2z\"/>");
                    __builder4.AddComponentParameter(209, "Color", (object)Color.Error);
                    __builder4.AddComponentParameter(210, "Class", (object)"align-self-center");
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(211, "\n                ");
                    __builder4.OpenComponent<MudBlazor.MudText>(212);
                    __builder4.AddComponentParameter(213, "Typo", (object)MudBlazor.Typo.body2);
                    __builder4.AddComponentParameter(214, "Align", (object)MudBlazor.Align.Center);
                    __builder4.AddComponentParameter(215, "Color", (object)Color.Error);
                    __builder4.AddAttribute(216, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) =>
                    {
                        __builder5.AddMarkupContent(217, "Мирный");
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
            }));
            __builder2.AddAttribute(218, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) =>
            {
                // The citizen panel passes only the citizen slice and its comparison slice. The
                // comparison slice is null when there is no comparison player or no citizen
                // statistics for them.
                __builder3.OpenComponent<IndividualRoleStatisticsComponent>(219);
                __builder3.AddComponentParameter(220, "SearchPlayerGamesUrlPrefix", (object)SearchPlayerGamesUrlPrefix);
                __builder3.AddComponentParameter(221, "Statistics", (object)PlayerStatistics.CitizenRoleStatistics);
                __builder3.AddComponentParameter(222, "GlobalStatistics", (object)GlobalStatistics);
                __builder3.AddComponentParameter(223, "StatisticsToCompare", (object)(PlayerStatisticsToCompare?.CitizenRoleStatistics));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(224, "\n    ");
            __builder2.OpenComponent<MudBlazor.MudTabPanel>(225);
            __builder2.AddAttribute(226, "TabContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) =>
            {
                __builder3.OpenComponent<MudBlazor.MudStack>(227);
                __builder3.AddComponentParameter(228, "Spacing", (object)0);
                __builder3.AddAttribute(229, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                {
                    __builder4.OpenComponent<MudBlazor.MudIcon>(230);
                    __builder4.AddComponentParameter(231, "Icon",
                        (object)"<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M11.99 2C6.47 2 2 6.48 2 12s4.47 10 9.99 10C17.52 22 22 17.52 22 12S17.52 2 11.99 2zm4.24 16L12 15.45 7.77 18l1.12-4.81-3.73-3.23 4.92-.42L12 5l1.92 4.53 4.92.42-3.73 3.23L16.23 18z\"/>");
                    __builder4.AddComponentParameter(232, "Color", (object)Color.Warning);
                    __builder4.AddComponentParameter(233, "Class", (object)"align-self-center");
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(234, "\n                ");
                    __builder4.OpenComponent<MudBlazor.MudText>(235);
                    __builder4.AddComponentParameter(236, "Typo", (object)MudBlazor.Typo.body2);
                    __builder4.AddComponentParameter(237, "Align", (object)MudBlazor.Align.Center);
                    __builder4.AddComponentParameter(238, "Color", (object)Color.Warning);
                    __builder4.AddAttribute(239, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) =>
                    {
                        __builder5.AddMarkupContent(240, "Шериф");
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
            }));
            __builder2.AddAttribute(241, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) =>
            {
                // The sheriff panel follows the same pattern as the citizen panel, using the
                // sheriff slices of both players.
                __builder3.OpenComponent<IndividualRoleStatisticsComponent>(242);
                __builder3.AddComponentParameter(243, "SearchPlayerGamesUrlPrefix", (object)SearchPlayerGamesUrlPrefix);
                __builder3.AddComponentParameter(244, "Statistics", (object)PlayerStatistics.SheriffRoleStatistics);
                __builder3.AddComponentParameter(245, "GlobalStatistics", (object)GlobalStatistics);
                __builder3.AddComponentParameter(246, "StatisticsToCompare", (object)(PlayerStatisticsToCompare?.SheriffRoleStatistics));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(247, "\n    ");
            __builder2.OpenComponent<MudBlazor.MudTabPanel>(248);
            __builder2.AddAttribute(249, "TabContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) =>
            {
                __builder3.OpenComponent<MudBlazor.MudStack>(250);
                __builder3.AddComponentParameter(251, "Spacing", (object)0);
                __builder3.AddAttribute(252, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                {
                    __builder4.OpenComponent<MudBlazor.MudIcon>(253);
                    __builder4.AddComponentParameter(254, "Icon",
                        (object)"<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15 3H6c-.83 0-1.54.5-1.84 1.22l-3.02 7.05c-.09.23-.14.47-.14.73v2c0 1.1.9 2 2 2h6.31l-.95 4.57-.03.32c0 .41.17.79.44 1.06L9.83 23l6.59-6.59c.36-.36.58-.86.58-1.41V5c0-1.1-.9-2-2-2zm4 0v12h4V3h-4z\"/>");
                    __builder4.AddComponentParameter(255, "Color", (object)Color.Dark);
                    __builder4.AddComponentParameter(256, "Class", (object)"align-self-center");
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(257, "\n                ");
                    __builder4.OpenComponent<MudBlazor.MudText>(258);
                    __builder4.AddComponentParameter(259, "Typo", (object)MudBlazor.Typo.body2);
                    __builder4.AddComponentParameter(260, "Align", (object)MudBlazor.Align.Center);
                    __builder4.AddComponentParameter(261, "Color", (object)Color.Dark);
                    __builder4.AddAttribute(262, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) =>
                    {
                        __builder5.AddMarkupContent(263, "Мафия");
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
            }));
            __builder2.AddAttribute(264, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) =>
            {
                // The mafia panel follows the same pattern, using the mafia slices of both
                // players.
                __builder3.OpenComponent<IndividualRoleStatisticsComponent>(265);
                __builder3.AddComponentParameter(266, "SearchPlayerGamesUrlPrefix", (object)SearchPlayerGamesUrlPrefix);
                __builder3.AddComponentParameter(267, "Statistics", (object)PlayerStatistics.MafiaRoleStatistics);
                __builder3.AddComponentParameter(268, "GlobalStatistics", (object)GlobalStatistics);
                __builder3.AddComponentParameter(269, "StatisticsToCompare", (object)(PlayerStatisticsToCompare?.MafiaRoleStatistics));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(270, "\n    ");
            __builder2.OpenComponent<MudBlazor.MudTabPanel>(271);
            __builder2.AddAttribute(272, "TabContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) =>
            {
                __builder3.OpenComponent<MudBlazor.MudStack>(273);
                __builder3.AddComponentParameter(274, "Spacing", (object)0);
                __builder3.AddAttribute(275, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) =>
                {
                    __builder4.OpenComponent<MudBlazor.MudIcon>(276);
                    __builder4.AddComponentParameter(277, "Icon",
                        (object)"<path d=\"M18,3A2,2 0 0,1 20,5C20,5.81 19.5,6.5 18.83,6.82L17,13.15V18H7V13.15L5.17,6.82C4.5,6.5 4,5.81 4,5A2,2 0 0,1 6,3A2,2 0 0,1 8,5C8,5.5 7.82,5.95 7.5,6.3L10.3,9.35L10.83,5.62C10.33,5.26 10,4.67 10,4A2,2 0 0,1 12,2A2,2 0 0,1 14,4C14,4.67 13.67,5.26 13.17,5.62L13.7,9.35L16.47,6.29C16.18,5.94 16,5.5 16,5A2,2 0 0,1 18,3M5,20H19V22H5V20Z\"/>");
                    __builder4.AddComponentParameter(278, "Color", (object)Color.Info);
                    __builder4.AddComponentParameter(279, "Class", (object)"align-self-center");
                    __builder4.CloseComponent();
                    __builder4.AddMarkupContent(280, "\n                ");
                    __builder4.OpenComponent<MudBlazor.MudText>(281);
                    __builder4.AddComponentParameter(282, "Typo", (object)MudBlazor.Typo.body2);
                    __builder4.AddComponentParameter(283, "Align", (object)MudBlazor.Align.Center);
                    __builder4.AddComponentParameter(284, "Color", (object)Color.Info);
                    __builder4.AddAttribute(285, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) =>
                    {
                        __builder5.AddMarkupContent(286, "Дон");
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
            }));
            __builder2.AddAttribute(287, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder3) =>
            {
                // The don panel follows the same pattern, using the don slices of both players. It
                // is the last panel, so it has index 4 in SelectedRoleIndex.
                __builder3.OpenComponent<IndividualRoleStatisticsComponent>(288);
                __builder3.AddComponentParameter(289, "SearchPlayerGamesUrlPrefix", (object)SearchPlayerGamesUrlPrefix);
                __builder3.AddComponentParameter(290, "Statistics", (object)PlayerStatistics.DonRoleStatistics);
                __builder3.AddComponentParameter(291, "GlobalStatistics", (object)GlobalStatistics);
                __builder3.AddComponentParameter(292, "StatisticsToCompare", (object)(PlayerStatisticsToCompare?.DonRoleStatistics));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
        }));
        // This closes the tab strip, which is the second and last top-level component of the
        // render tree.
        __builder.CloseComponent();
    }
}

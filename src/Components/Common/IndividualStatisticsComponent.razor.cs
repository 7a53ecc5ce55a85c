/*
 * Renders one player's statistics panel. A header block shows play duration, current Elo, maximum
 * Elo, 12-month Elo, tournament count and average relative place, and a left-side tab strip below
 * it shows per-role breakdowns. The data comes from PlayerStatistics, an optional
 * PlayerStatisticsToCompare and optional GlobalStatistics, all members of
 * BaseIndividualStatisticsComponent. Each header value is colored green or red by comparing it
 * against the compare player's matching value. Where the matching global distribution exists,
 * CommonMafiaExtensions.GetTopPositionInGlobalStatistics ranks the value, and a badge shows that
 * rank unless it is Top100. Each of the five tabs hands its body to
 * IndividualRoleStatisticsComponent, and the open tab is kept in SelectedRoleIndex through two-way
 * binding.
 */
using CalnoLix.Models.DTOs.GlobalStatistics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Common;

/// <summary>
/// Holds only the render tree. Every input it reads (PlayerStatistics, PlayerStatisticsToCompare,
/// GlobalStatistics, SearchPlayerGamesUrlPrefix, SelectedRoleIndex) belongs to
/// BaseIndividualStatisticsComponent. In most places PlayerStatistics is dereferenced with no null
/// check (FirstGameDate, AllRoleStatistics, TotalTournamentsCount), so it must be set before the
/// first render or rendering throws.
/// </summary>
public class IndividualStatisticsComponent : BaseIndividualStatisticsComponent
{
    /// <summary>
    /// Builds the whole tree in one pass on each render, so every badge rank and comparison color
    /// is recomputed from the current parameter values whenever the component re-renders. The
    /// integer passed to each Open or Add call is a Blazor sequence number, which the renderer uses
    /// to diff old and new trees. Each number must stay fixed for its place in the code and be
    /// unique within the method. A new element needs its own unused number, and reusing numbers
    /// makes the diff mismatch or replace content.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Outer vertical stack with zero spacing that holds four rows: play duration, the Elo
        // figures, tournament count and average relative place. Its pl-4 class is the same padding
        // class the tab strip below uses as PanelClass.
        __builder.OpenComponent<MudStack>(0);
        __builder.AddComponentParameter(1, "Class", (object)("pl-4"));
        __builder.AddComponentParameter(2, "Spacing", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(0)));
        // AlignItems.Start keeps each row left-aligned instead of stretching or centering it
        // across the stack's width.
        __builder.AddComponentParameter(3, "AlignItems", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(new Nullable<global::MudBlazor.AlignItems>(global::MudBlazor.AlignItems.Start))));
        // Each ChildContent is a RenderFragment lambda with its own builder parameter. Content for
        // a child must be written through the builder of the enclosing lambda, or it is not placed
        // inside that child component.
        __builder.AddAttribute(4, "ChildContent", (RenderFragment)((__builder2) =>
        {
            // First row: a bold label followed by the duration value. The value is wrapped in a
            // badge that can carry the player's global rank for first-game year.
            __builder2.OpenComponent<MudStack>(5);
            __builder2.AddComponentParameter(6, "Row", (object)(true));
            __builder2.AddComponentParameter(7, "AlignItems", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(new Nullable<global::MudBlazor.AlignItems>(global::MudBlazor.AlignItems.Center))));
            __builder2.AddAttribute(8, "ChildContent", (RenderFragment)(__builder3 =>
            {
                // Bold body2 label. The same label style repeats for every header row, and the
                // value beside each label uses subtitle2 with a comparison color.
                __builder3.OpenComponent<MudText>(9);
                __builder3.AddComponentParameter(10, "Typo", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Typo.body2)));
                __builder3.AddComponentParameter(11, "Style", (object)("font-weight: bold;"));
                __builder3.AddAttribute(12, "ChildContent", (RenderFragment)(__builder4 =>
                {
                    __builder4.AddMarkupContent(13, "Стаж:");
                }
                ));
                __builder3.CloseComponent();
                // Approximates play duration in years as whole days since the first game divided
                // by 365.0, ignoring leap days. For example, 730 days gives 2.0 and 500 days gives
                // about 1.37. A missing FirstGameDate yields 0. The result feeds both the color
                // comparison and the one-decimal text below.
                var yearsPlayed = PlayerStatistics.FirstGameDate == null ? 0 : (DateTime.Today - PlayerStatistics.FirstGameDate.Value).Days / 365.0;
                // Same calculation for the compare player. The null-conditional test covers both a
                // missing compare player and a missing date, so the .Value access only runs when
                // both exist. In either missing case the result is 0, unlike the other rows, which
                // fall back to the player's own value. With no compare player, any non-negative
                // duration, including the 0 of a player without a date, is therefore shown as
                // Success.
                var compareYearsPlayed = PlayerStatisticsToCompare?.FirstGameDate == null ? 0 : (DateTime.Today - PlayerStatisticsToCompare.FirstGameDate.Value).Days / 365.0;


                // Badge defaults are empty text, an empty CSS class and hidden. They change only
                // when GlobalStatistics and its year-started distribution are both present, so
                // without them the badge is not shown at all.
                var topFirstGamePercent = String.Empty;
                var topFirstGameClass = String.Empty;
                bool topFirstGameVisible = false;
                if (GlobalStatistics?.YearStartedGlobalStatistics != null)
                {
                    // The year-started distribution is turned into a key-to-double dictionary
                    // before the lookup, and the player's first-game year is the value looked up.
                    // When FirstGameDate is null, DateTime.Now.Year is used instead, so the player
                    // is ranked as if they started this year. ToDictionary throws if the source
                    // ever yields a repeated key. The third argument is false here and for
                    // relative place, but true for both Elo lookups.
                    var topFirstGameStatEnum = CommonMafiaExtensions.GetTopPositionInGlobalStatistics(GlobalStatistics.YearStartedGlobalStatistics.ToDictionary(v => v.Key, v => (double)v.Value), PlayerStatistics.FirstGameDate is null ? DateTime.Now.Year : PlayerStatistics.FirstGameDate.Value.Year, false);
                    // The rank enum supplies both the badge text and the badge CSS class through
                    // its extension methods, so the text and the styling always describe the same
                    // rank.
                    topFirstGamePercent = topFirstGameStatEnum.ConvertTopPercentToString();
                    topFirstGameClass = topFirstGameStatEnum.GetClassForTopPosition();
                    // Top100 is the only rank that keeps the badge hidden. Any other rank returned
                    // by the lookup makes it visible.
                    if (topFirstGameStatEnum != GlobalStatisticsTopEnum.Top100)
                    {
                        topFirstGameVisible = true;
                    }
                }

                // With Overlap and TopRight origin, the rank badge sits on the upper-right corner
                // of the value text it wraps. Visible is true only after the lookup has filled
                // Content and BadgeClass, so an empty badge is never displayed.
                __builder3.OpenComponent<MudBadge>(14);
                __builder3.AddComponentParameter(15, "Content", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(topFirstGamePercent)));
                __builder3.AddComponentParameter(16, "Visible", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(topFirstGameVisible)));
                __builder3.AddComponentParameter(17, "Overlap", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(true)));
                __builder3.AddComponentParameter(18, "BadgeClass", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(topFirstGameClass)));
                __builder3.AddComponentParameter(19, "Origin", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Origin.TopRight)));
                __builder3.AddAttribute(20, "ChildContent", (RenderFragment)(__builder4 =>
                {
                    __builder4.OpenComponent<MudText>(21);
                    __builder4.AddComponentParameter(22, "Typo", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Typo.subtitle2)));
                    // Shows Success (green) when this player's duration is at least the compare
                    // player's, and Error (red) otherwise. Equal values count as green. For
                    // example, 3.2 against 4.0 gives Error, and 4.0 against 4.0 gives Success.
                    __builder4.AddComponentParameter(23, "Color", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(yearsPlayed >= compareYearsPlayed ? global::MudBlazor.Color.Success : global::MudBlazor.Color.Error)));
                    __builder4.AddAttribute(24, "ChildContent", (RenderFragment)(__builder5 =>
                    {
                        // With a date, the text is the year count to one decimal with a plus sign,
                        // then the first-game date in yyyy-MM-dd form inside parentheses. The
                        // opening parenthesis is written in this content item and closed by the
                        // next one, so the two must stay together.
                        if (PlayerStatistics.FirstGameDate != null)
                        {
                            __builder5.AddContent(25, $"{yearsPlayed:F1}+ лет (с {PlayerStatistics.FirstGameDate.Value:yyyy-MM-dd}");
                            // The extra suffix is added only when the first-game year equals 2016.
                            // For any other year an empty string is added, and the closing
                            // parenthesis follows in both cases. Without a date, the fixed
                            // fallback text is shown instead and neither part is emitted.
                            __builder5.AddContent(26, (PlayerStatistics.FirstGameDate.Value.Year == 2016 ? " или раньше" : string.Empty) + ")");
                        }
                        else
                            __builder5.AddContent(27, ("Неизвестно"));
                    }
                    ));
                    __builder4.CloseComponent();
                }
                ));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
            // Literal whitespace between the sibling row stacks. It carries no data.
            __builder2.AddMarkupContent(28, "\n    ");
            // Second row: up to three Elo figures (current, maximum and last 12 months), each
            // rendered only when its tournament reference exists. The d-flex flex-wrap classes let
            // the figures wrap onto several lines when the width is too small.
            __builder2.OpenComponent<MudStack>(29);
            __builder2.AddComponentParameter(30, "Row", (object)(true));
            __builder2.AddComponentParameter(31, "Class", (object)("d-flex flex-wrap"));
            __builder2.AddComponentParameter(32, "Spacing", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(3)));
            __builder2.AddComponentParameter(33, "AlignItems", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(new Nullable<global::MudBlazor.AlignItems>(global::MudBlazor.AlignItems.Center))));
            __builder2.AddAttribute(34, "ChildContent", (RenderFragment)(__builder3 =>
            {
                // Skips the whole current-Elo block (tooltip, label, badge and value) when
                // GlobalCurrentAndMaxElo, CurrentElo or Tournament is null. Inside the block these
                // members are read with no further checks, which is only valid because of this
                // guard.
                if (PlayerStatistics.GlobalCurrentAndMaxElo?.CurrentElo?.Tournament != null)
                {
                    __builder3.OpenComponent<MudTooltip>(35);
                    // The tooltip names the tournament after which this Elo value was recorded, by
                    // prefixing its Name with fixed text.
                    __builder3.AddComponentParameter(36, "Text", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck($"После {PlayerStatistics.GlobalCurrentAndMaxElo.CurrentElo.Tournament.Name}")));
                    __builder3.AddAttribute(37, "ChildContent", (RenderFragment)(__builder4 =>
                    {
                        // Horizontal stack keeping the label and the badged value on one centered
                        // line inside the tooltip's hover area.
                        __builder4.OpenComponent<MudStack>(38);
                        __builder4.AddComponentParameter(39, "Row", (object)(true));
                        __builder4.AddComponentParameter(40, "AlignItems", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(new Nullable<global::MudBlazor.AlignItems>(global::MudBlazor.AlignItems.Center))));
                        __builder4.AddAttribute(41, "ChildContent", (RenderFragment)(__builder5 =>
                        {
                            __builder5.OpenComponent<MudText>(42);
                            __builder5.AddComponentParameter(43, "Typo", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Typo.body2)));
                            __builder5.AddComponentParameter(44, "Style", (object)("font-weight: bold;"));
                            __builder5.AddAttribute(45, "ChildContent", (RenderFragment)(__builder6 =>
                            {
                                __builder6.AddMarkupContent(46, "Текущий Elo:");
                            }
                            ));
                            __builder5.CloseComponent();
                            // Badge defaults for current Elo. The badge stays hidden when
                            // GlobalStatistics or its TotalEloGlobalStatistics is missing.
                            var topEloPercent = String.Empty;
                            var topEloClass = String.Empty;
                            bool topEloVisible = false;
                            if (GlobalStatistics?.TotalEloGlobalStatistics != null)
                            {
                                // Ranks the current EloAfter, cast to double, against the
                                // total-Elo distribution, with the third argument set to true.
                                // That is the same setting as the 12-month Elo lookup and the
                                // opposite of the duration and relative-place lookups.
                                var topEloStatEnum = CommonMafiaExtensions.GetTopPositionInGlobalStatistics(GlobalStatistics.TotalEloGlobalStatistics, (double)(PlayerStatistics.GlobalCurrentAndMaxElo.CurrentElo.EloAfter), true);
                                topEloPercent = topEloStatEnum.ConvertTopPercentToString();
                                topEloClass = topEloStatEnum.GetClassForTopPosition();
                                // As with duration, a Top100 result leaves the badge hidden.
                                if (topEloStatEnum != GlobalStatisticsTopEnum.Top100)
                                {
                                    topEloVisible = true;
                                }
                            }
                            // The Elo rank badge uses the same overlap and top-right placement as
                            // the duration badge, so both rows render ranks in the same spot
                            // relative to their values.
                            __builder5.OpenComponent<MudBadge>(47);
                            __builder5.AddComponentParameter(48, "Content", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(topEloPercent)));
                            __builder5.AddComponentParameter(49, "Visible", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(topEloVisible)));
                            __builder5.AddComponentParameter(50, "Overlap", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(true)));
                            __builder5.AddComponentParameter(51, "BadgeClass", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(topEloClass)));
                            __builder5.AddComponentParameter(52, "Origin", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Origin.TopRight)));
                            __builder5.AddAttribute(53, "ChildContent", (RenderFragment)(__builder6 =>
                            {
                                __builder6.OpenComponent<MudText>(54);
                                __builder6.AddComponentParameter(55, "Typo", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Typo.subtitle2)));
                                // Compares against the compare player's current EloAfter, falling
                                // back to this player's own object. Without a compare player the
                                // value is compared with itself and shows Success. If the compare
                                // player exists but lacks GlobalCurrentAndMaxElo or CurrentElo,
                                // the right side is null. The lifted >= comparison then yields
                                // false, so the value shows as Error.
                                __builder6.AddComponentParameter(56, "Color", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(PlayerStatistics.GlobalCurrentAndMaxElo.CurrentElo.EloAfter >= (PlayerStatisticsToCompare ?? PlayerStatistics).GlobalCurrentAndMaxElo?.CurrentElo?.EloAfter ? global::MudBlazor.Color.Success : global::MudBlazor.Color.Error)));
                                __builder6.AddAttribute(57, "ChildContent", (RenderFragment)(__builder7 =>
                                {
                                    // Prints EloAfter with its type's default text form. No
                                    // rounding or formatting is applied here.
                                    __builder7.AddContent(58, (((PlayerStatistics.GlobalCurrentAndMaxElo.CurrentElo.EloAfter))));
                                }
                                ));
                                __builder6.CloseComponent();
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }

                // Maximum-Elo block, guarded in the same way on MaxElo and its Tournament. Unlike
                // current Elo, it has no rank badge, only the comparison color.
                if (PlayerStatistics.GlobalCurrentAndMaxElo?.MaxElo?.Tournament != null)
                {
                    __builder3.OpenComponent<MudTooltip>(59);
                    // The tooltip names the tournament after which the maximum was reached, in the
                    // same form as the current-Elo tooltip.
                    __builder3.AddComponentParameter(60, "Text", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck($"После {PlayerStatistics.GlobalCurrentAndMaxElo.MaxElo.Tournament.Name}")));
                    __builder3.AddAttribute(61, "ChildContent", (RenderFragment)(__builder4 =>
                    {
                        __builder4.OpenComponent<MudStack>(62);
                        __builder4.AddComponentParameter(63, "Row", (object)(true));
                        __builder4.AddComponentParameter(64, "AlignItems", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(new Nullable<global::MudBlazor.AlignItems>(global::MudBlazor.AlignItems.Center))));
                        __builder4.AddAttribute(65, "ChildContent", (RenderFragment)(__builder5 =>
                        {
                            __builder5.OpenComponent<MudText>(66);
                            __builder5.AddComponentParameter(67, "Typo", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Typo.body2)));
                            __builder5.AddComponentParameter(68, "Style", (object)("font-weight: bold;"));
                            __builder5.AddAttribute(69, "ChildContent", (RenderFragment)(__builder6 =>
                            {
                                __builder6.AddMarkupContent(70, "Максимум Elo:");
                            }
                            ));
                            __builder5.CloseComponent();
                            // Literal whitespace between the label and the value. This block has
                            // no badge in between, unlike the other two Elo blocks.
                            __builder5.AddMarkupContent(71, "\n                    ");
                            __builder5.OpenComponent<MudText>(72);
                            __builder5.AddComponentParameter(73, "Typo", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Typo.subtitle2)));
                            // Uses the same fallback as current Elo, applied to MaxElo.EloAfter.
                            // No compare player means self-comparison and Success. A compare
                            // player whose GlobalCurrentAndMaxElo or MaxElo is missing gives a
                            // null right side and therefore Error.
                            __builder5.AddComponentParameter(74, "Color", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(PlayerStatistics.GlobalCurrentAndMaxElo.MaxElo.EloAfter >= (PlayerStatisticsToCompare ?? PlayerStatistics).GlobalCurrentAndMaxElo?.MaxElo?.EloAfter ? global::MudBlazor.Color.Success : global::MudBlazor.Color.Error)));
                            __builder5.AddAttribute(75, "ChildContent", (RenderFragment)(__builder6 =>
                            {
                                __builder6.AddContent(76, (((PlayerStatistics.GlobalCurrentAndMaxElo.MaxElo.EloAfter))));
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                // The 12-month Elo block is rendered only when LastYearCurrentAndMaxElo, its
                // CurrentElo and that entry's Tournament all exist. Only the CurrentElo of this
                // period is displayed.
                if (PlayerStatistics?.LastYearCurrentAndMaxElo?.CurrentElo?.Tournament != null)
                {
                    __builder3.OpenComponent<MudTooltip>(77);
                    // The tooltip names the tournament after which the 12-month Elo value was
                    // recorded.
                    __builder3.AddComponentParameter(78, "Text", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck($"После {PlayerStatistics.LastYearCurrentAndMaxElo.CurrentElo.Tournament.Name}")));
                    __builder3.AddAttribute(79, "ChildContent", (RenderFragment)(__builder4 =>
                    {
                        __builder4.OpenComponent<MudStack>(80);
                        __builder4.AddComponentParameter(81, "Row", (object)(true));
                        __builder4.AddComponentParameter(82, "AlignItems", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(new Nullable<global::MudBlazor.AlignItems>(global::MudBlazor.AlignItems.Center))));
                        __builder4.AddAttribute(83, "ChildContent", (RenderFragment)(__builder5 =>
                        {
                            __builder5.OpenComponent<MudText>(84);
                            __builder5.AddComponentParameter(85, "Typo", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Typo.body2)));
                            __builder5.AddComponentParameter(86, "Style", (object)("font-weight: bold;"));
                            __builder5.AddAttribute(87, "ChildContent", (RenderFragment)(__builder6 =>
                            {
                                __builder6.AddMarkupContent(88, "Elo за 12 месяцев:");
                            }
                            ));
                            __builder5.CloseComponent();
                            // Badge defaults for the 12-month figure. They stay hidden unless
                            // LastYearEloGlobalStatistics is present.
                            var topEloLastYearPercent = String.Empty;
                            var topEloLastYearClass = String.Empty;
                            bool topEloLastYearVisible = false;
                            if (GlobalStatistics?.LastYearEloGlobalStatistics != null)
                            {
                                // Ranks the 12-month current EloAfter against
                                // LastYearEloGlobalStatistics, with the third argument true as in
                                // the total-Elo lookup.
                                var topLastYearEloStatEnum = CommonMafiaExtensions.GetTopPositionInGlobalStatistics(GlobalStatistics.LastYearEloGlobalStatistics, (double)(PlayerStatistics.LastYearCurrentAndMaxElo.CurrentElo.EloAfter), true);
                                topEloLastYearPercent = topLastYearEloStatEnum.ConvertTopPercentToString();
                                topEloLastYearClass = topLastYearEloStatEnum.GetClassForTopPosition();
                                if (topLastYearEloStatEnum != GlobalStatisticsTopEnum.Top100)
                                {
                                    topEloLastYearVisible = true;
                                }
                            }
                            // Same badge placement and visibility rule as the other Elo badge:
                            // shown for any rank except Top100.
                            __builder5.OpenComponent<MudBadge>(89);
                            __builder5.AddComponentParameter(90, "Content", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(topEloLastYearPercent)));
                            __builder5.AddComponentParameter(91, "Visible", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(topEloLastYearVisible)));
                            __builder5.AddComponentParameter(92, "Overlap", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(true)));
                            __builder5.AddComponentParameter(93, "BadgeClass", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(topEloLastYearClass)));
                            __builder5.AddComponentParameter(94, "Origin", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Origin.TopRight)));
                            __builder5.AddAttribute(95, "ChildContent", (RenderFragment)(__builder6 =>
                            {
                                __builder6.OpenComponent<MudText>(96);
                                __builder6.AddComponentParameter(97, "Typo", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Typo.subtitle2)));
                                // Compares against the compare player's 12-month current EloAfter,
                                // with the same self-fallback. A missing compare player gives
                                // Success, and a compare player without a 12-month CurrentElo
                                // gives a null operand and Error.
                                __builder6.AddComponentParameter(98, "Color", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(PlayerStatistics.LastYearCurrentAndMaxElo.CurrentElo.EloAfter >= (PlayerStatisticsToCompare ?? PlayerStatistics).LastYearCurrentAndMaxElo?.CurrentElo?.EloAfter ? global::MudBlazor.Color.Success : global::MudBlazor.Color.Error)));
                                __builder6.AddAttribute(99, "ChildContent", (RenderFragment)(__builder7 =>
                                {
                                    __builder7.AddContent(100, (((PlayerStatistics.LastYearCurrentAndMaxElo.CurrentElo.EloAfter))));
                                }
                                ));
                                __builder6.CloseComponent();
                            }
                            ));
                            __builder5.CloseComponent();
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(101, "\n    ");
            // Third row: the total tournament count followed by a per-organization breakdown in
            // parentheses.
            __builder2.OpenComponent<MudStack>(102);
            __builder2.AddComponentParameter(103, "Row", (object)(true));
            __builder2.AddComponentParameter(104, "Class", (object)("d-flex flex-wrap"));
            __builder2.AddComponentParameter(105, "Spacing", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(1)));
            __builder2.AddComponentParameter(106, "AlignItems", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(new Nullable<global::MudBlazor.AlignItems>(global::MudBlazor.AlignItems.Center))));
            __builder2.AddAttribute(107, "ChildContent", (RenderFragment)(__builder3 =>
            {
                __builder3.OpenComponent<MudText>(108);
                __builder3.AddComponentParameter(109, "Typo", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Typo.body2)));
                __builder3.AddComponentParameter(110, "Style", (object)("font-weight: bold;"));
                __builder3.AddAttribute(111, "ChildContent", (RenderFragment)(__builder4 =>
                {
                    __builder4.AddMarkupContent(112, "Количество турниров:");
                }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(113, "\n        ");
                __builder3.OpenComponent<MudText>(114);
                __builder3.AddComponentParameter(115, "Typo", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Typo.subtitle2)));
                // A higher tournament count is green. Without a compare player the count is
                // compared with itself and is green. TotalTournamentsCount is read directly from
                // both objects, so the compare fallback is the only null handling here.
                __builder3.AddComponentParameter(116, "Color", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(PlayerStatistics.TotalTournamentsCount >= (PlayerStatisticsToCompare ?? PlayerStatistics).TotalTournamentsCount ? global::MudBlazor.Color.Success : global::MudBlazor.Color.Error)));
                __builder3.AddAttribute(117, "ChildContent", (RenderFragment)(__builder4 =>
                {
                    __builder4.AddContent(118, (((PlayerStatistics.TotalTournamentsCount))));
                    __builder4.AddContent(119, (" ("));
                    // TournamentsByOrganization is added as content between the literal
                    // parentheses on either side, so its own text form decides what appears inside
                    // them.
                    __builder4.AddContent(120, (PlayerStatistics.TournamentsByOrganization));
                    __builder4.AddMarkupContent(121, ")\n        ");
                }));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(122, "\n    ");
            // Fourth row: average relative place with an info tooltip, a rank badge centered above
            // the value and a per-organization breakdown.
            __builder2.OpenComponent<MudStack>(123);
            __builder2.AddComponentParameter(124, "Row", (object)(true));
            __builder2.AddComponentParameter(125, "Class", (object)("d-flex flex-wrap"));
            __builder2.AddComponentParameter(126, "Spacing", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(1)));
            __builder2.AddComponentParameter(127, "AlignItems", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(new Nullable<global::MudBlazor.AlignItems>(global::MudBlazor.AlignItems.Center))));
            __builder2.AddAttribute(128, "ChildContent", (RenderFragment)(__builder3 =>
            {
                __builder3.OpenComponent<MudText>(129);
                __builder3.AddComponentParameter(130, "Typo", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Typo.body2)));
                __builder3.AddComponentParameter(131, "Style", (object)("font-weight: bold;"));
                __builder3.AddAttribute(132, "ChildContent", (RenderFragment)(__builder4 =>
                {
                    // The label restricts the figure to tournaments of 30 or more players. This
                    // component does no filtering itself and shows whatever AverageRelativePlace
                    // holds.
                    __builder4.AddMarkupContent(133, "Среднее место на турнире 30+:");
                }
                ));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(134, "\n        ");
                // TooltipContent holds the explanation, and ChildContent holds the small icon
                // button the tooltip is attached to.
                __builder3.OpenComponent<MudTooltip>(135);
                __builder3.AddAttribute(136, "TooltipContent", (RenderFragment)(__builder4 =>
                {
                    // The explanation gives worked percentages for relative place: finishing
                    // position divided by the number of players. For example, 1st of 100 is 1%,
                    // 5th of 50 is 10%, and 1st of 30 is 3.33%.
                    __builder4.AddMarkupContent(137, "<div>\n                    Если турнир на 100 человек, у игрока на 1ом месте будет 1%, на 5ом - 5%.<br>\n                    Если турнир на 50 человек, у игрока на 1ом месте будет 2%, на 5ом - 10%.<br>\n                    Если турнир на 30 человек, у игрока на 1ом месте будет 3.33%, на 5ом - 16.66%.\n                </div>");
                }
                ));
                __builder3.AddAttribute(138, "ChildContent", (RenderFragment)(__builder4 =>
                {
                    __builder4.OpenComponent<MudIconButton>(139);
                    // Icon takes a raw SVG path string. The button has no click handler and serves
                    // only as the tooltip anchor.
                    __builder4.AddComponentParameter(140, "Icon", (object)("<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M11 7h2v2h-2zm0 4h2v6h-2zm1-9C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm0 18c-4.41 0-8-3.59-8-8s3.59-8 8-8 8 3.59 8 8-3.59 8-8 8z\"/>"));
                    __builder4.AddComponentParameter(141, "Size", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Size.Small)));
                    __builder4.CloseComponent();
                }
                ));
                __builder3.CloseComponent();

                // Badge defaults for relative place. They stay hidden unless
                // AverageRelativePlaceGlobalStatistics is present.
                var topRelativePlacePercent = String.Empty;
                var topRelativePlaceClass = String.Empty;
                bool topRelativePlaceVisible = false;
                if (GlobalStatistics?.AverageRelativePlaceGlobalStatistics != null)
                {
                    // AverageRelativePlace is on the percent scale (it is printed with a % sign
                    // below) and is divided by 100 before the lookup, so 12.5 is passed as 0.125.
                    // The third argument is false, as in the duration lookup.
                    var topRelativePlaceStatEnum = CommonMafiaExtensions.GetTopPositionInGlobalStatistics(GlobalStatistics.AverageRelativePlaceGlobalStatistics, (double)(PlayerStatistics.AverageRelativePlace / 100), false);
                    topRelativePlacePercent = topRelativePlaceStatEnum.ConvertTopPercentToString();
                    topRelativePlaceClass = topRelativePlaceStatEnum.GetClassForTopPosition();
                    if (topRelativePlaceStatEnum != GlobalStatisticsTopEnum.Top100)
                    {
                        topRelativePlaceVisible = true;
                    }
                }

                __builder3.OpenComponent<MudBadge>(142);
                __builder3.AddComponentParameter(143, "Content", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(topRelativePlacePercent)));
                __builder3.AddComponentParameter(144, "Visible", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(topRelativePlaceVisible)));
                __builder3.AddComponentParameter(145, "Overlap", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(true)));
                __builder3.AddComponentParameter(146, "BadgeClass", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(topRelativePlaceClass)));
                // TopCenter origin places this badge above the middle of the value, unlike the
                // TopRight placement used by the duration and Elo badges.
                __builder3.AddComponentParameter(147, "Origin", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Origin.TopCenter)));
                __builder3.AddAttribute(148, "ChildContent", (RenderFragment)(__builder4 =>
                {
                    __builder4.OpenComponent<MudText>(149);
                    __builder4.AddComponentParameter(150, "Typo", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Typo.subtitle2)));
                    // A lower relative place is better, so the test is <= rather than the >= used
                    // elsewhere. For example, 8.0 against 12.0 is Success and 15.0 against 12.0 is
                    // Error. Without a compare player the value meets itself and is Success.
                    __builder4.AddComponentParameter(151, "Color", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::MudBlazor.Color>(PlayerStatistics.AverageRelativePlace <= (PlayerStatisticsToCompare ?? PlayerStatistics).AverageRelativePlace ? global::MudBlazor.Color.Success : global::MudBlazor.Color.Error)));
                    __builder4.AddAttribute(152, "ChildContent", (RenderFragment)(__builder5 =>
                    {
                        // The value is printed with two decimals, then a percent sign immediately
                        // followed by the opening parenthesis of the per-organization breakdown,
                        // with no space between them.
                        __builder5.AddContent(153, (PlayerStatistics.AverageRelativePlace.ToString("F2")));
                        __builder5.AddContent(154, ("%("));
                        __builder5.AddContent(155, (PlayerStatistics.AverageRelativePlaceByOrganization));
                        __builder5.AddMarkupContent(156, ")\n            ");
                    }));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
            }));
            __builder2.CloseComponent();
        }));

            // Closes the header stack. The tab strip that follows is its sibling at the top level
            // of the tree, not a child of it.
            __builder.CloseComponent();
            __builder.AddMarkupContent(157, "\n");
            // Left-side tab strip with one panel per statistics group, in the order
            // AllRoleStatistics, CitizenRoleStatistics, SheriffRoleStatistics,
            // MafiaRoleStatistics, DonRoleStatistics. Panel order fixes index meaning, so index 0
            // is all roles and index 4 is DonRoleStatistics.
            __builder.OpenComponent<MudTabs>(158);
            __builder.AddComponentParameter(159, "Position", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Position.Left)));
            __builder.AddComponentParameter(160, "MinimumTabWidth", (object)("50px"));
            __builder.AddComponentParameter(161, "Outlined", (object)(true));
            __builder.AddComponentParameter(162, "PanelClass", (object)("pl-4"));
            // The header classes lay out the tab headers as a wrapping flex row spread with
            // space-between. The width style makes the strip span the full container.
            __builder.AddComponentParameter(163, "TabHeaderClass", (object)("d-flex flex-wrap justify-space-between"));
            __builder.AddComponentParameter(164, "Style", (object)("width:100%;"));
            // Together, ActivePanelIndex and ActivePanelIndexChanged form a two-way binding.
            // MudTabs opens the panel at SelectedRoleIndex, and when the user switches tabs the
            // callback writes the new index back to SelectedRoleIndex. Inserting or reordering
            // panels changes which tab a stored index opens.
            __builder.AddComponentParameter(165, "ActivePanelIndex", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(SelectedRoleIndex)));
            __builder.AddComponentParameter(166, "ActivePanelIndexChanged", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::System.Int32>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback(this, __value => SelectedRoleIndex = __value, SelectedRoleIndex)))));
            __builder.AddAttribute(167, "ChildContent", (RenderFragment)(__builder2 =>
            {
                // First tab header: a bordered badge with the game count beside a role icon, then
                // the tab title, all in the Primary color. Max 9999 caps the number the badge
                // prints, so larger counts are shown capped.
                __builder2.OpenComponent<MudTabPanel>(168);
                __builder2.AddAttribute(169, "TabContent", (RenderFragment)(__builder3 =>
                {
                    __builder3.OpenComponent<MudStack>(170);
                    __builder3.AddComponentParameter(171, "Spacing", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(0)));
                    __builder3.AddAttribute(172, "ChildContent", (RenderFragment)(__builder4 =>
                    {
                        __builder4.OpenComponent<MudBadge>(173);
                        __builder4.AddComponentParameter(174, "Class", (object)("mr-8"));
                        // The all-roles count comes from AllRoleStatistics.GamesCount, not from
                        // adding up the per-role tabs.
                        __builder4.AddComponentParameter(175, "Content", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(PlayerStatistics.AllRoleStatistics.GamesCount)));
                        __builder4.AddComponentParameter(176, "Max", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(9999)));
                        __builder4.AddComponentParameter(177, "Color", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Color.Primary)));
                        __builder4.AddComponentParameter(178, "Origin", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Origin.CenterRight)));
                        // Overlap false with CenterRight origin places the count beside the icon
                        // rather than on top of it. The mr-8 class leaves room for the count
                        // before the title text.
                        __builder4.AddComponentParameter(179, "Overlap", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(false)));
                        __builder4.AddComponentParameter(180, "Bordered", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(true)));
                        __builder4.AddComponentParameter(181, "BadgeClass", (object)("ml-1"));
                        __builder4.AddAttribute(182, "ChildContent", (RenderFragment)(__builder5 =>
                        {
                            __builder5.OpenComponent<MudIcon>(183);
                            __builder5.AddComponentParameter(184, "Icon", (object)("<g fill-rule=\"evenodd\"><path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M3 3v8h8V3H3zm6 6H5V5h4v4zm-6 4v8h8v-8H3zm6 6H5v-4h4v4zm4-16v8h8V3h-8zm6 6h-4V5h4v4zm-6 4v8h8v-8h-8zm6 6h-4v-4h4v4z\"/></g>"));
                            __builder5.AddComponentParameter(185, "Color", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Color.Primary)));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(186, "\n                ");
                        __builder4.OpenComponent<MudText>(187);
                        __builder4.AddComponentParameter(188, "Typo", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Typo.body2)));
                        __builder4.AddComponentParameter(189, "Align", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Align.Center)));
                        __builder4.AddComponentParameter(190, "Color", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Color.Primary)));
                        __builder4.AddAttribute(191, "ChildContent", (RenderFragment)(__builder5 =>
                        {
                            __builder5.AddMarkupContent(192, "Все роли");
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.AddAttribute(193, "ChildContent", (RenderFragment)(__builder3 =>
                {
                    // The tab body hands every per-role figure to
                    // IndividualRoleStatisticsComponent. It passes this player's statistics for
                    // the group, the shared GlobalStatistics, the compare player's matching
                    // statistics (null when there is no compare player) and the URL prefix used
                    // for game searches.
                    __builder3.OpenComponent<IndividualRoleStatisticsComponent>(194);
                    __builder3.AddComponentParameter(195, "SearchPlayerGamesUrlPrefix", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(SearchPlayerGamesUrlPrefix)));
                    __builder3.AddComponentParameter(196, "Statistics", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(PlayerStatistics.AllRoleStatistics)));
                    __builder3.AddComponentParameter(197, "GlobalStatistics", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(GlobalStatistics)));
                    __builder3.AddComponentParameter(198, "StatisticsToCompare", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(PlayerStatisticsToCompare?.AllRoleStatistics)));
                    // Only the all-roles tab passes a citizen-plus-sheriff game count. For
                    // example, 120 citizen and 40 sheriff games give 160. The four role tabs below
                    // leave both of these parameters unset.
                    __builder3.AddComponentParameter(199, "CountSheriffAndCitizen", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(new Nullable<int>(PlayerStatistics.CitizenRoleStatistics.GamesCount + PlayerStatistics.SheriffRoleStatistics.GamesCount))));
                    // The compare-side sum is null whenever either count comes back null through
                    // the ?. chain, which includes the case with no compare player. Otherwise both
                    // counts are added, for example 90 + 30 = 120. The cast to int? keeps both
                    // branches of the conditional the same type.
                    __builder3.AddComponentParameter(200, "CountSheriffAndCitizenToCompare", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int?>(PlayerStatisticsToCompare?.CitizenRoleStatistics.GamesCount is null || PlayerStatisticsToCompare?.SheriffRoleStatistics.GamesCount is null ? null : (int?)(PlayerStatisticsToCompare?.CitizenRoleStatistics.GamesCount + PlayerStatisticsToCompare?.SheriffRoleStatistics.GamesCount))));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(201, "\n    ");
                // The second tab repeats the first for CitizenRoleStatistics. Its count badge,
                // icon and title all use the Error color, which sets this tab's header apart from
                // the others.
                __builder2.OpenComponent<MudTabPanel>(202);
                __builder2.AddAttribute(203, "TabContent", (RenderFragment)(__builder3 =>
                {
                    __builder3.OpenComponent<MudStack>(204);
                    __builder3.AddComponentParameter(205, "Spacing", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(0)));
                    __builder3.AddAttribute(206, "ChildContent", (RenderFragment)(__builder4 =>
                    {
                        __builder4.OpenComponent<MudBadge>(207);
                        __builder4.AddComponentParameter(208, "Class", (object)("mr-8"));
                        __builder4.AddComponentParameter(209, "Content", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(PlayerStatistics.CitizenRoleStatistics.GamesCount)));
                        __builder4.AddComponentParameter(210, "Max", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(9999)));
                        __builder4.AddComponentParameter(211, "Color", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Color.Error)));
                        __builder4.AddComponentParameter(212, "Origin", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Origin.CenterRight)));
                        __builder4.AddComponentParameter(213, "Overlap", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(false)));
                        __builder4.AddComponentParameter(214, "Bordered", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(true)));
                        __builder4.AddComponentParameter(215, "BadgeClass", (object)("ml-1"));
                        __builder4.AddAttribute(216, "ChildContent", (RenderFragment)(__builder5 =>
                        {
                            __builder5.OpenComponent<MudIcon>(217);
                            __builder5.AddComponentParameter(218, "Icon", (object)("<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M1 21h4V9H1v12zm22-11c0-1.1-.9-2-2-2h-6.31l.95-4.57.03-.32c0-.41-.17-.79-.44-1.06L14.17 1 7.59 7.59C7.22 7.95 7 8.45 7 9v10c0 1.1.9 2 2 2h9c.83 0 1.54-.5 1.84-1.22l3.02-7.05c.09-.23.14-.47.14-.73v-2z\"/>"));
                            __builder5.AddComponentParameter(219, "Color", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Color.Error)));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(220, "\n                ");
                        __builder4.OpenComponent<MudText>(221);
                        __builder4.AddComponentParameter(222, "Typo", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Typo.body2)));
                        __builder4.AddComponentParameter(223, "Align", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Align.Center)));
                        __builder4.AddComponentParameter(224, "Color", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Color.Error)));
                        __builder4.AddAttribute(225, "ChildContent", (RenderFragment)(__builder5 =>
                        {
                            __builder5.AddMarkupContent(226, "Мирный");
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.AddAttribute(227, "ChildContent", (RenderFragment)(__builder3 =>
                {
                    __builder3.OpenComponent<IndividualRoleStatisticsComponent>(228);
                    __builder3.AddComponentParameter(229, "SearchPlayerGamesUrlPrefix", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(SearchPlayerGamesUrlPrefix)));
                    // The statistics and compare object change with the tab, while
                    // GlobalStatistics and the URL prefix are passed unchanged to every tab.
                    __builder3.AddComponentParameter(230, "Statistics", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(PlayerStatistics.CitizenRoleStatistics)));
                    __builder3.AddComponentParameter(231, "GlobalStatistics", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(GlobalStatistics)));
                    __builder3.AddComponentParameter(232, "StatisticsToCompare", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(PlayerStatisticsToCompare?.CitizenRoleStatistics)));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(233, "\n    ");
                // The third tab repeats the layout for SheriffRoleStatistics, with badge, icon and
                // title in the Warning color.
                __builder2.OpenComponent<MudTabPanel>(234);
                __builder2.AddAttribute(235, "TabContent", (RenderFragment)(__builder3 =>
                {
                    __builder3.OpenComponent<MudStack>(236);
                    __builder3.AddComponentParameter(237, "Spacing", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(0)));
                    __builder3.AddAttribute(238, "ChildContent", (RenderFragment)(__builder4 =>
                    {
                        __builder4.OpenComponent<MudBadge>(239);
                        __builder4.AddComponentParameter(240, "Class", (object)("mr-8"));
                        // The sheriff count shown here is also one of the two addends of the
                        // citizen-plus-sheriff total passed to the all-roles tab.
                        __builder4.AddComponentParameter(241, "Content", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(PlayerStatistics.SheriffRoleStatistics.GamesCount)));
                        __builder4.AddComponentParameter(242, "Max", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(9999)));
                        __builder4.AddComponentParameter(243, "Color", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Color.Warning)));
                        __builder4.AddComponentParameter(244, "Origin", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Origin.CenterRight)));
                        __builder4.AddComponentParameter(245, "Overlap", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(false)));
                        __builder4.AddComponentParameter(246, "Bordered", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(true)));
                        __builder4.AddComponentParameter(247, "BadgeClass", (object)("ml-1"));
                        __builder4.AddAttribute(248, "ChildContent", (RenderFragment)(__builder5 =>
                        {
                            __builder5.OpenComponent<MudIcon>(249);
                            __builder5.AddComponentParameter(250, "Icon", (object)("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M11.99 2C6.47 2 2 6.48 2 12s4.47 10 9.99 10C17.52 22 22 17.52 22 12S17.52 2 11.99 2zm4.24 16L12 15.45 7.77 18l1.12-4.81-3.73-3.23 4.92-.42L12 5l1.92 4.53 4.92.42-3.73 3.23L16.23 18z\"/>"));
                            __builder5.AddComponentParameter(251, "Color", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Color.Warning)));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(252, "\n                ");
                        __builder4.OpenComponent<MudText>(253);
                        __builder4.AddComponentParameter(254, "Typo", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Typo.body2)));
                        __builder4.AddComponentParameter(255, "Align", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Align.Center)));
                        __builder4.AddComponentParameter(256, "Color", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Color.Warning)));
                        __builder4.AddAttribute(257, "ChildContent", (RenderFragment)(__builder5 =>
                        {
                            __builder5.AddMarkupContent(258, "Шериф");
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.AddAttribute(259, "ChildContent", (RenderFragment)(__builder3 =>
                {
                    __builder3.OpenComponent<IndividualRoleStatisticsComponent>(260);
                    __builder3.AddComponentParameter(261, "SearchPlayerGamesUrlPrefix", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(SearchPlayerGamesUrlPrefix)));
                    __builder3.AddComponentParameter(262, "Statistics", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(PlayerStatistics.SheriffRoleStatistics)));
                    __builder3.AddComponentParameter(263, "GlobalStatistics", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(GlobalStatistics)));
                    __builder3.AddComponentParameter(264, "StatisticsToCompare", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(PlayerStatisticsToCompare?.SheriffRoleStatistics)));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(265, "\n    ");
                // The fourth tab repeats the layout for MafiaRoleStatistics, with badge, icon and
                // title in the Dark color.
                __builder2.OpenComponent<MudTabPanel>(266);
                __builder2.AddAttribute(267, "TabContent", (RenderFragment)(__builder3 =>
                {
                    __builder3.OpenComponent<MudStack>(268);
                    __builder3.AddComponentParameter(269, "Spacing", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(0)));
                    __builder3.AddAttribute(270, "ChildContent", (RenderFragment)(__builder4 =>
                    {
                        __builder4.OpenComponent<MudBadge>(271);
                        __builder4.AddComponentParameter(272, "Class", (object)("mr-8"));
                        __builder4.AddComponentParameter(273, "Content", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(PlayerStatistics.MafiaRoleStatistics.GamesCount)));
                        __builder4.AddComponentParameter(274, "Max", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(9999)));
                        __builder4.AddComponentParameter(275, "Color", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Color.Dark)));
                        __builder4.AddComponentParameter(276, "Origin", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Origin.CenterRight)));
                        __builder4.AddComponentParameter(277, "Overlap", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(false)));
                        __builder4.AddComponentParameter(278, "Bordered", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(true)));
                        __builder4.AddComponentParameter(279, "BadgeClass", (object)("ml-1"));
                        __builder4.AddAttribute(280, "ChildContent", (RenderFragment)(__builder5 =>
                        {
                            __builder5.OpenComponent<MudIcon>(281);
                            __builder5.AddComponentParameter(282, "Icon", (object)("<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M15 3H6c-.83 0-1.54.5-1.84 1.22l-3.02 7.05c-.09.23-.14.47-.14.73v2c0 1.1.9 2 2 2h6.31l-.95 4.57-.03.32c0 .41.17.79.44 1.06L9.83 23l6.59-6.59c.36-.36.58-.86.58-1.41V5c0-1.1-.9-2-2-2zm4 0v12h4V3h-4z\"/>"));
                            __builder5.AddComponentParameter(283, "Color", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Color.Dark)));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(284, "\n                ");
                        __builder4.OpenComponent<MudText>(285);
                        __builder4.AddComponentParameter(286, "Typo", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Typo.body2)));
                        __builder4.AddComponentParameter(287, "Align", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Align.Center)));
                        __builder4.AddComponentParameter(288, "Color", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Color.Dark)));
                        __builder4.AddAttribute(289, "ChildContent", (RenderFragment)(__builder5 =>
                        {
                            __builder5.AddMarkupContent(290, "Мафия");
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.AddAttribute(291, "ChildContent", (RenderFragment)(__builder3 =>
                {
                    __builder3.OpenComponent<IndividualRoleStatisticsComponent>(292);
                    __builder3.AddComponentParameter(293, "SearchPlayerGamesUrlPrefix", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(SearchPlayerGamesUrlPrefix)));
                    __builder3.AddComponentParameter(294, "Statistics", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(PlayerStatistics.MafiaRoleStatistics)));
                    __builder3.AddComponentParameter(295, "GlobalStatistics", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(GlobalStatistics)));
                    __builder3.AddComponentParameter(296, "StatisticsToCompare", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(PlayerStatisticsToCompare?.MafiaRoleStatistics)));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(297, "\n    ");
                // The fifth tab repeats the layout for DonRoleStatistics, with badge, icon and
                // title in the Info color. This is the last panel, at index 4.
                __builder2.OpenComponent<MudTabPanel>(298);
                __builder2.AddAttribute(299, "TabContent", (RenderFragment)(__builder3 =>
                {
                    __builder3.OpenComponent<MudStack>(300);
                    __builder3.AddComponentParameter(301, "Spacing", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(0)));
                    __builder3.AddAttribute(302, "ChildContent", (RenderFragment)(__builder4 =>
                    {
                        __builder4.OpenComponent<MudBadge>(303);
                        __builder4.AddComponentParameter(304, "Class", (object)("mr-8"));
                        __builder4.AddComponentParameter(305, "Content", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(PlayerStatistics.DonRoleStatistics.GamesCount)));
                        __builder4.AddComponentParameter(306, "Max", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(9999)));
                        __builder4.AddComponentParameter(307, "Color", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Color.Info)));
                        __builder4.AddComponentParameter(308, "Origin", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Origin.CenterRight)));
                        __builder4.AddComponentParameter(309, "Overlap", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(false)));
                        __builder4.AddComponentParameter(310, "Bordered", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(true)));
                        __builder4.AddComponentParameter(311, "BadgeClass", (object)("ml-1"));
                        __builder4.AddAttribute(312, "ChildContent", (RenderFragment)(__builder5 =>
                        {
                            __builder5.OpenComponent<MudIcon>(313);
                            __builder5.AddComponentParameter(314, "Icon", (object)("<path d=\"M18,3A2,2 0 0,1 20,5C20,5.81 19.5,6.5 18.83,6.82L17,13.15V18H7V13.15L5.17,6.82C4.5,6.5 4,5.81 4,5A2,2 0 0,1 6,3A2,2 0 0,1 8,5C8,5.5 7.82,5.95 7.5,6.3L10.3,9.35L10.83,5.62C10.33,5.26 10,4.67 10,4A2,2 0 0,1 12,2A2,2 0 0,1 14,4C14,4.67 13.67,5.26 13.17,5.62L13.7,9.35L16.47,6.29C16.18,5.94 16,5.5 16,5A2,2 0 0,1 18,3M5,20H19V22H5V20Z\"/>"));
                            __builder5.AddComponentParameter(315, "Color", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Color.Info)));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(316, "\n                ");
                        __builder4.OpenComponent<MudText>(317);
                        __builder4.AddComponentParameter(318, "Typo", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Typo.body2)));
                        __builder4.AddComponentParameter(319, "Align", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Align.Center)));
                        __builder4.AddComponentParameter(320, "Color", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(global::MudBlazor.Color.Info)));
                        __builder4.AddAttribute(321, "ChildContent", (RenderFragment)(__builder5 =>
                        {
                            __builder5.AddMarkupContent(322, "Дон");
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.AddAttribute(323, "ChildContent", (RenderFragment)(__builder3 =>
                {
                    // Like the other role tabs, the Don tab omits the citizen-plus-sheriff
                    // parameters, so IndividualRoleStatisticsComponent receives them only from the
                    // all-roles tab.
                    __builder3.OpenComponent<IndividualRoleStatisticsComponent>(324);
                    __builder3.AddComponentParameter(325, "SearchPlayerGamesUrlPrefix", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(SearchPlayerGamesUrlPrefix)));
                    __builder3.AddComponentParameter(326, "Statistics", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(PlayerStatistics.DonRoleStatistics)));
                    __builder3.AddComponentParameter(327, "GlobalStatistics", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(GlobalStatistics)));
                    __builder3.AddComponentParameter(328, "StatisticsToCompare", (object)(global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck(PlayerStatisticsToCompare?.DonRoleStatistics)));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            // Closes the tab strip, the last top-level element. Anything added after it would
            // render below the tabs.
            __builder.CloseComponent();
    }
}

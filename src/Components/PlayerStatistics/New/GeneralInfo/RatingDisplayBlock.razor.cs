/*
 * Renders a card with a player's Elo rating after one tournament, built fresh from the component
 * parameters on every render with no state of its own. When EloRating is a real entry and
 * GlobalStatistics is set, it shows a rank icon whose tooltip and image RankingHelper derives from
 * EloAfter and the statistics map. Beside the icon go the Title, the Elo value with a tooltip
 * naming the tournament, place and field size, and then either the numeric Rank or the free-text
 * Label. The Rank may be a link to the Elo top page when a tooltip is given. Otherwise the same
 * paper wraps a NoDataComponent.
 */
using GlobalStatistics = CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.Models.DTOs;
using CalnoLix.Utils;
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Components.PlayerStatistics.New.GeneralInfo;

/// <summary>
/// Display-only component; every visible piece comes from its parameters, and nothing here writes
/// back to them or raises events.
/// </summary>
public class RatingDisplayBlock : ComponentBase
{
    /// <summary>
    /// Used only when building the highlight link to the Elo top page, so it has no effect unless
    /// both Rank and RankTooltip are supplied.
    /// </summary>
    [Parameter, EditorRequired] public required int PlayerId { get; set; }
    
    /// <summary>
    /// Shown as the card heading and reused in the icon's alt text.
    /// </summary>
    [Parameter, EditorRequired] public string Title { get; set; } = null!;
    
    /// <summary>
    /// A NullEloRatingByTournamentDto instance here switches the whole card to the no-data view.
    /// Any other instance must carry EloAfter, Tournament.Name, Place, PlayersCount and EloType,
    /// all read during rendering.
    /// </summary>
    [Parameter, EditorRequired] public required EloRatingByTournamentDto EloRating { get; set; } 
    /// <summary>
    /// Nullable but required, so callers must pass it explicitly even when it is null; it is
    /// forwarded unchanged into the Elo top link.
    /// </summary>
    [Parameter, EditorRequired] public required Regions? Region { get; set; }

    /// <summary>
    /// When it has a value, the rank is shown and Label is ignored, even if Label is also set.
    /// </summary>
    [Parameter] public int? Rank { get; set; }
    /// <summary>
    /// Null or empty means the rank is rendered as plain text with no tooltip and no link.
    /// </summary>
    [Parameter] public string? RankTooltip { get; set; }
    
    /// <summary>
    /// Rendered only when Rank is null; a null or empty Label leaves the space after the Elo value
    /// blank.
    /// </summary>
    [Parameter] public string? Label { get; set; }
    /// <summary>
    /// Null or empty renders the label as bare text without a tooltip wrapper.
    /// </summary>
    [Parameter] public string? LabelTooltip { get; set; }
    
    /// <summary>
    /// Keyed by the nested enum of the aliased GlobalStatistics DTO type. It is passed whole to
    /// RankingHelper to pick the rank name and icon for EloAfter, and a null map shows the no-data
    /// view.
    /// </summary>
    [Parameter, EditorRequired] public required Dictionary<GlobalStatistics.GlobalStatisticsTopEnum, double> GlobalStatistics { get; set; }
    
    /// <summary>
    /// Appended after the fixed padding class, so the default yields "p-1 mafia-paper-light" and a
    /// caller's value replaces only the colour part.
    /// </summary>
    [Parameter] public string PaperClass { get; set; } = "mafia-paper-light";

    /// <summary>
    /// The integer passed with each builder call is a sequence number that Blazor's diffing uses to
    /// match nodes between renders. Each number belongs to one source position, so moving or
    /// reusing numbers while editing can make the diff patch the wrong elements.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<global::MudBlazor.MudPaper>(0);
        // Plain string concatenation with no trimming, so an empty PaperClass leaves a trailing
        // space after "p-1".
        __builder.AddComponentParameter(1, "Class", "p-1 " + PaperClass);
        __builder.AddAttribute(2, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            // The null-object check and the null map check both guard the RankingHelper calls and
            // the EloRating member reads below. Neither branch runs them when the data is absent.
            if (EloRating is not NullEloRatingByTournamentDto && GlobalStatistics != null)
            {
                __builder2.OpenComponent<global::MudBlazor.MudStack>(3);
                __builder2.AddComponentParameter(4, "Row", true);
                __builder2.AddComponentParameter(5, "AlignItems", global::MudBlazor.AlignItems.Center);
                __builder2.AddComponentParameter(6, "Spacing", 1);
                __builder2.AddAttribute(7, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.OpenComponent<global::MudBlazor.MudTooltip>(8);
                    // The tooltip text is the rank name that RankingHelper computes from the
                    // post-tournament Elo against the statistics map, and it is recomputed on
                    // every render.
                    __builder3.AddComponentParameter(9, "Text", global::CalnoLix.WebUI.Helpers.RankingHelper.GetRankName(EloRating.EloAfter, GlobalStatistics));
                    __builder3.AddAttribute(10, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::MudBlazor.MudImage>(11);
                        // The icon path comes from the same two inputs as the rank name above, at
                        // a fixed 52 by 52 size cropped to fill with ObjectFit.Cover.
                        __builder4.AddComponentParameter(12, "Src", global::CalnoLix.WebUI.Helpers.RankingHelper.GetRankIconPath(EloRating.EloAfter, GlobalStatistics));
                        __builder4.AddComponentParameter(13, "Width", 52);
                        __builder4.AddComponentParameter(14, "Height", 52);
                        // With a Title of "Main", the alt text becomes "Main Rank".
                        __builder4.AddComponentParameter(15, "Alt", Title + " Rank");
                        __builder4.AddComponentParameter(16, "ObjectFit", global::MudBlazor.ObjectFit.Cover);
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                    // Whitespace markup between the icon tooltip and the text column; it adds only
                    // a text node.
                    __builder3.AddMarkupContent(17, "\n            ");
                    __builder3.OpenComponent<global::MudBlazor.MudStack>(18);
                    __builder3.AddComponentParameter(19, "Spacing", 0);
                    __builder3.AddAttribute(20, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                        __builder4.OpenComponent<global::MudBlazor.MudText>(21);
                        __builder4.AddComponentParameter(22, "Typo", global::MudBlazor.Typo.subtitle1);
                        __builder4.AddComponentParameter(23, "Class", "mafia-text-secondary");
                        __builder4.AddAttribute(24, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.AddContent(25, Title);
                        }
                        ));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(26, "\n                ");
                        __builder4.OpenComponent<global::MudBlazor.MudStack>(27);
                        __builder4.AddComponentParameter(28, "Row", true);
                        __builder4.AddComponentParameter(29, "AlignItems", global::MudBlazor.AlignItems.Baseline);
                        __builder4.AddComponentParameter(30, "Spacing", 2);
                        __builder4.AddAttribute(31, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder5) => {
                            __builder5.OpenComponent<global::MudBlazor.MudTooltip>(32);
                            // The tooltip reads in Russian as "After {tournament}. {Place} place
                            // out of {PlayersCount} participants". With Place 3 and PlayersCount
                            // 40 it ends "3 место из 40 участников.".
                            __builder5.AddComponentParameter(33, "Text", $"После {EloRating.Tournament.Name}. {EloRating.Place} место из {EloRating.PlayersCount} участников.");
                            __builder5.AddAttribute(34, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                __builder6.OpenComponent<global::MudBlazor.MudStack>(35);
                                __builder6.AddComponentParameter(36, "Row", true);
                                __builder6.AddComponentParameter(37, "Spacing", 1);
                                __builder6.AddComponentParameter(38, "AlignItems", global::MudBlazor.AlignItems.Baseline);
                                __builder6.AddAttribute(39, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                    __builder7.OpenComponent<global::MudBlazor.MudText>(40);
                                    __builder7.AddComponentParameter(41, "Typo", global::MudBlazor.Typo.h6);
                                    __builder7.AddComponentParameter(42, "Class", "mafia-text-accent");
                                    __builder7.AddAttribute(43, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                        // The Elo value after the tournament, in the larger h6
                                        // type, followed by a smaller "ELO" caption on the same
                                        // baseline.
                                        __builder8.AddContent(44, EloRating.EloAfter);
                                    }
                                    ));
                                    __builder7.CloseComponent();
                                    __builder7.AddMarkupContent(45, "\n                            ");
                                    __builder7.OpenComponent<global::MudBlazor.MudText>(46);
                                    __builder7.AddComponentParameter(47, "Typo", global::MudBlazor.Typo.subtitle1);
                                    __builder7.AddComponentParameter(48, "Class", "mafia-text-accent");
                                    __builder7.AddAttribute(49, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                        __builder8.AddContent(50, "ELO");
                                    }
                                    ));
                                    __builder7.CloseComponent();
                                }
                                ));
                                __builder6.CloseComponent();
                            }
                            ));
                            __builder5.CloseComponent();
                            // From here the row holds at most one of three outputs: rank with
                            // link, plain rank, or label. The checks go Rank, then RankTooltip,
                            // then Label, then LabelTooltip.
                            if (Rank.HasValue)
                            {
                                // Only this branch wraps the rank in a link, so a caller who wants
                                // the link must also provide tooltip text.
                                if (!string.IsNullOrEmpty(RankTooltip))
                                {
                                    __builder5.OpenComponent<global::MudBlazor.MudTooltip>(51);
                                    __builder5.AddComponentParameter(52, "Text", RankTooltip);
                                    __builder5.AddAttribute(53, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                        __builder6.OpenComponent<global::MudBlazor.MudLink>(54);
                                        // The URL is built from PlayerId, the rating's EloType and
                                        // Region, with null for the last argument. Target "_blank"
                                        // opens it in a new browser tab.
                                        __builder6.AddComponentParameter(55, "Href", global::CalnoLix.WebUI.Pages.PageRoutes.BuildEloTopUrlWithHighlight(PlayerId, EloRating.EloType, Region, null));
                                        __builder6.AddComponentParameter(56, "Target", "_blank");
                                        __builder6.AddAttribute(57, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                            __builder7.OpenComponent<global::MudBlazor.MudStack>(58);
                                            __builder7.AddComponentParameter(59, "Row", true);
                                            __builder7.AddComponentParameter(60, "Spacing", 1);
                                            __builder7.AddComponentParameter(61, "AlignItems", global::MudBlazor.AlignItems.Baseline);
                                            __builder7.AddAttribute(62, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                                __builder8.OpenComponent<global::MudBlazor.MudText>(63);
                                                __builder8.AddComponentParameter(64, "Typo", global::MudBlazor.Typo.body1);
                                                __builder8.AddComponentParameter(65, "Class", "mafia-text-secondary");
                                                __builder8.AddAttribute(66, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                                    // Two content nodes produce "#" followed by the
                                                    // rank, so a Rank of 5 displays as "#5".
                                                    __builder9.AddContent(67, "#");
                                                    __builder9.AddContent(68, Rank);
                                                }
                                                ));
                                                __builder8.CloseComponent();
                                                __builder8.AddMarkupContent(69, "\n                                        ");
                                                // MudHidden with Breakpoint.Md hides the "в
                                                // рейтинге" ("in the rating") suffix on screens
                                                // matching the Md breakpoint, leaving only "#5".
                                                __builder8.OpenComponent<global::MudBlazor.MudHidden>(70);
                                                __builder8.AddComponentParameter(71, "Breakpoint", global::MudBlazor.Breakpoint.Md);
                                                __builder8.AddAttribute(72, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder9) => {
                                                    __builder9.OpenComponent<global::MudBlazor.MudText>(73);
                                                    __builder9.AddComponentParameter(74, "Typo", global::MudBlazor.Typo.button);
                                                    __builder9.AddComponentParameter(75, "Class", "mafia-text-secondary");
                                                    __builder9.AddAttribute(76, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder10) => {
                                                        __builder10.AddMarkupContent(77, "в рейтинге");
                                                    }
                                                    ));
                                                    __builder9.CloseComponent();
                                                }
                                                ));
                                                __builder8.CloseComponent();
                                            }
                                            ));
                                            __builder7.CloseComponent();
                                        }
                                        ));
                                        __builder6.CloseComponent();
                                    }
                                    ));
                                    __builder5.CloseComponent();
                                }
                                else
                                {
                                    // Same rank layout as the linked branch, with the same
                                    // Md-hidden suffix, but not clickable and without a tooltip.
                                    __builder5.OpenComponent<global::MudBlazor.MudStack>(78);
                                    __builder5.AddComponentParameter(79, "Row", true);
                                    __builder5.AddComponentParameter(80, "Spacing", 1);
                                    __builder5.AddComponentParameter(81, "AlignItems", global::MudBlazor.AlignItems.Baseline);
                                    __builder5.AddAttribute(82, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                        __builder6.OpenComponent<global::MudBlazor.MudText>(83);
                                        __builder6.AddComponentParameter(84, "Typo", global::MudBlazor.Typo.body1);
                                        __builder6.AddComponentParameter(85, "Class", "mafia-text-secondary");
                                        __builder6.AddAttribute(86, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                            __builder7.AddContent(87, "#");
                                            __builder7.AddContent(88, Rank);
                                        }
                                        ));
                                        __builder6.CloseComponent();
                                        __builder6.AddMarkupContent(89, "\n                                ");
                                        __builder6.OpenComponent<global::MudBlazor.MudHidden>(90);
                                        __builder6.AddComponentParameter(91, "Breakpoint", global::MudBlazor.Breakpoint.Md);
                                        __builder6.AddAttribute(92, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                            __builder7.OpenComponent<global::MudBlazor.MudText>(93);
                                            __builder7.AddComponentParameter(94, "Typo", global::MudBlazor.Typo.button);
                                            __builder7.AddComponentParameter(95, "Class", "mafia-text-secondary");
                                            __builder7.AddAttribute(96, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder8) => {
                                                __builder8.AddMarkupContent(97, "в рейтинге");
                                            }
                                            ));
                                            __builder7.CloseComponent();
                                        }
                                        ));
                                        __builder6.CloseComponent();
                                    }
                                    ));
                                    __builder5.CloseComponent();
                                }
                            }
                            else if (!string.IsNullOrEmpty(Label))
                            {
                                // The label text and styling are the same in both branches; only
                                // the tooltip wrapper differs.
                                if (!string.IsNullOrEmpty(LabelTooltip))
                                {
                                    __builder5.OpenComponent<global::MudBlazor.MudTooltip>(98);
                                    __builder5.AddComponentParameter(99, "Text", LabelTooltip);
                                    __builder5.AddAttribute(100, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                        __builder6.OpenComponent<global::MudBlazor.MudText>(101);
                                        __builder6.AddComponentParameter(102, "Typo", global::MudBlazor.Typo.body1);
                                        __builder6.AddComponentParameter(103, "Class", "mafia-text-secondary");
                                        __builder6.AddAttribute(104, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder7) => {
                                            __builder7.AddContent(105, Label);
                                        }
                                        ));
                                        __builder6.CloseComponent();
                                    }
                                    ));
                                    __builder5.CloseComponent();
                                }
                                else
                                {
                                    // Bare label with no tooltip, in the same body1 secondary
                                    // styling as the rank text.
                                    __builder5.OpenComponent<global::MudBlazor.MudText>(106);
                                    __builder5.AddComponentParameter(107, "Typo", global::MudBlazor.Typo.body1);
                                    __builder5.AddComponentParameter(108, "Class", "mafia-text-secondary");
                                    __builder5.AddAttribute(109, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder6) => {
                                        __builder6.AddContent(110, Label);
                                    }
                                    ));
                                    __builder5.CloseComponent();
                                }
                            }
                        }
                        ));
                        __builder4.CloseComponent();
                    }
                    ));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.CloseComponent();
            }
            else
            {
                // The fallback stays inside the MudPaper, so PaperClass and the padding still
                // apply when there is no rating data.
                __builder2.OpenComponent<global::CalnoLix.WebUI.Components.Shared.NoDataComponent>(111);
                __builder2.CloseComponent();
            }
        }
        ));
        // Closes the outer MudPaper opened first. The Open and Close calls must stay balanced for
        // the render tree to be valid.
        __builder.CloseComponent();
    }
}

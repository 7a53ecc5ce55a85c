/*
 * Renders one statistic as a row: an optional vertical progress bar, a column with title, value
 * and ranking, and, when accented, a trailing menu or icon. BuildRenderTree opens the outer row
 * and hands its content to BuildContent, which nests BuildDetails; that in turn nests BuildTitle,
 * BuildValueRow (with BuildValue and BuildValueText) and BuildRanking, each passed as a
 * RenderFragment child. Every value shown comes from members inherited from the base comparison
 * component, and this class holds no state beyond three SVG markup constants. When GlobalStats is
 * null, both the progress bar and the ranking line are left out.
 */
using System;
using CalnoLix.WebUI.Components.Common;
using CalnoLix.WebUI.Helpers;
using Microsoft.AspNetCore.Components; 
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor; 

namespace CalnoLix.WebUI.Components.PlayerStatistics.New.Common
{
    public class VerticalStatComparisonComponent<TNumber> : BaseStatComparisonComponent<TNumber>
        where TNumber : struct, IConvertible, IComparable, IComparable<TNumber>, IEquatable<TNumber>
    {
        /// <summary>
        /// SVG markup, without an outer svg element, given to MudBlazor icon parameters for the
        /// history button, the info button and the accent menu.
        /// </summary>
        private const string HistoryButtonIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\" x=\"0\"/></g><g><g><path d=\"M23,8c0,1.1-0.9,2-2,2c-0.18,0-0.35-0.02-0.51-0.07l-3.56,3.55C16.98,13.64,17,13.82,17,14c0,1.1-0.9,2-2,2s-2-0.9-2-2 c0-0.18,0.02-0.36,0.07-0.52l-2.55-2.55C10.36,10.98,10.18,11,10,11c-0.18,0-0.36-0.02-0.52-0.07l-4.55,4.56 C4.98,15.65,5,15.82,5,16c0,1.1-0.9,2-2,2s-2-0.9-2-2s0.9-2,2-2c0.18,0,0.35,0.02,0.51,0.07l4.56-4.55C8.02,9.36,8,9.18,8,9 c0-1.1,0.9-2,2-2s2,0.9,2,2c0,0.18-0.02,0.36-0.07,0.52l2.55,2.55C14.64,12.02,14.82,12,15,12c0.18,0,0.36,0.02,0.52,0.07 l3.55-3.56C19.02,8.35,19,8.18,19,8c0-1.1,0.9-2,2-2S23,6.9,23,8z\"/></g></g>";

        private const string InfoButtonIcon = "<path d=\"M0 0h24v24H0V0z\" fill=\"none\"/><path d=\"M11 7h2v2h-2zm0 4h2v6h-2zm1-9C6.48 2 2 6.48 2 12s4.48 10 10 10 10-4.48 10-10S17.52 2 12 2zm0 18c-4.41 0-8-3.59-8-8s3.59-8 8-8 8 3.59 8 8-3.59 8-8 8z\"/>";

        private const string MenuIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 8c1.1 0 2-.9 2-2s-.9-2-2-2-2 .9-2 2 .9 2 2 2zm0 2c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2zm0 6c-1.1 0-2 .9-2 2s.9 2 2 2 2-.9 2-2-.9-2-2-2z\"/>";

        /// <summary>
        /// The outer row fills its parent's height, so the vertical progress bar drawn first in
        /// BuildContent stretches along the whole block.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddAttribute(1, "Row", true);
            builder.AddAttribute(2, "Style", "height: 100%;");
            builder.AddAttribute(3, "Spacing", 1);
            builder.AddAttribute(4, "Class", "ml-1");
            builder.AddAttribute(5, "AlignItems", (AlignItems?)AlignItems.Center);
            builder.AddAttribute(6, "ChildContent", (RenderFragment)BuildContent);
            builder.CloseComponent();
        }

        /// <summary>
        /// The progress bar needs both GlobalStats and ShowProgressLine, because its value is
        /// interpolated against the global statistics. The details column is always rendered.
        /// </summary>
        private void BuildContent(RenderTreeBuilder builder)
        {
            if (GlobalStats != null && ShowProgressLine)
            {
                builder.OpenComponent<MudProgressLinear>(7);
                builder.AddAttribute(8, "Vertical", true);
                builder.AddAttribute(9, "Color", Color.Warning);
                builder.AddAttribute(10, "Size", Size.Small);
                // RankingHelper computes the fill from the current Value and GlobalStats; this
                // component adds no clamping or scaling of its own.
                builder.AddAttribute(11, "Value", RankingHelper.GetInterpolatedProgressValue<TNumber>(Value, GlobalStats));
                builder.AddAttribute(12, "Rounded", true);
                builder.AddAttribute(13, "Class", "mr-1");
                // flex-shrink:0 and min-width:4px keep the thin bar from collapsing to zero width
                // when the text column next to it needs the space.
                builder.AddAttribute(14, "Style", "flex-shrink:0; min-width:4px;");
                builder.CloseComponent();
            }

            builder.OpenComponent<MudStack>(15);
            builder.AddAttribute(16, "Spacing", 0);
            builder.AddAttribute(17, "ChildContent", (RenderFragment)BuildDetails);
            builder.CloseComponent();

            // MudSpacer takes up the free width, so the menu or icon below is pushed to the far
            // end of the row.
            if (Accent)
            {
                builder.OpenComponent<MudSpacer>(18);
                builder.CloseComponent();

                // With MenuContent set, the icon opens a dropdown anchored at its bottom-right.
                // Without it, the same icon is drawn as static decoration with no click behaviour.
                if (MenuContent != null)
                {
                    builder.OpenComponent<MudMenu>(19);
                    builder.AddAttribute(20, "Icon", MenuIcon);
                    builder.AddAttribute(21, "IconColor", Color.Error);
                    builder.AddAttribute(22, "IconSize", "Size.Large");
                    builder.AddAttribute(23, "Dense", true);
                    builder.AddAttribute(24, "AnchorOrigin", (Origin?)Origin.BottomRight);
                    builder.AddAttribute(25, "TransformOrigin", Origin.TopRight);
                    builder.AddAttribute(26, "ChildContent", (RenderFragment)(menuBuilder => menuBuilder.AddContent(0, MenuContent)));
                    builder.CloseComponent();
                }
                else
                {
                    builder.OpenComponent<MudIcon>(27);
                    builder.AddAttribute(28, "Icon", MenuIcon);
                    builder.AddAttribute(29, "Color", Color.Error);
                    builder.AddAttribute(30, "Size", Size.Large);
                    builder.CloseComponent();
                }
            }
        }

        /// <summary>
        /// Builds three stacked rows: title, value, and either the ranking or a placeholder.
        /// </summary>
        private void BuildDetails(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudStack>(0);
            builder.AddAttribute(1, "Row", true);
            builder.AddAttribute(2, "AlignItems", (AlignItems?)AlignItems.Center);
            builder.AddAttribute(3, "Spacing", 1);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)BuildTitle);
            builder.CloseComponent();

            builder.OpenComponent<MudStack>(5);
            builder.AddAttribute(6, "Row", true);
            builder.AddAttribute(7, "AlignItems", (AlignItems?)AlignItems.Center);
            builder.AddAttribute(8, "Spacing", 1);
            builder.AddAttribute(9, "ChildContent", (RenderFragment)BuildValueRow);
            builder.CloseComponent();

            // BuildRanking is reached only through this branch, so its RankingHelper calls always
            // get a non-null GlobalStats.
            if (GlobalStats != null)
            {
                builder.OpenComponent<MudStack>(10);
                builder.AddAttribute(11, "Row", true);
                builder.AddAttribute(12, "Spacing", 1);
                builder.AddAttribute(13, "Justify", (Justify?)Justify.FlexStart);
                builder.AddAttribute(14, "AlignItems", (AlignItems?)AlignItems.Baseline);
                builder.AddAttribute(15, "ChildContent", (RenderFragment)BuildRanking);
                builder.CloseComponent();
            }
            else
            {
                // A caption holding a non-breaking space keeps a caption-height line in place, so
                // the block is the same height with or without a ranking.
                builder.OpenComponent<MudText>(16);
                builder.AddAttribute(17, "Typo", Typo.caption);
                builder.AddAttribute(18, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(0, "\u00A0")));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// The title text and the icon are independent: an empty Title still allows an icon, and at
        /// most one icon branch runs.
        /// </summary>
        private void BuildTitle(RenderTreeBuilder builder)
        {
            if (!string.IsNullOrEmpty(Title))
            {
                builder.OpenComponent<MudText>(0);
                builder.AddAttribute(1, "Typo", Typo.body2);
                builder.AddAttribute(2, "Class", TitleClass);
                builder.AddAttribute(3, "ChildContent", (RenderFragment)(textBuilder => textBuilder.AddContent(0, Title)));
                builder.CloseComponent();
            }

            // Branch order decides the icon. For example, if MafiaIcon is set but MafiaColor is
            // null and Icon is set, the first two branches fail and a plain MudIcon is drawn.
            if (MafiaIcon.HasValue && MafiaColor.HasValue)
            {
                builder.OpenComponent<MafiaIconComponent>(4);
                builder.AddAttribute(5, "Icon", MafiaIcon.Value);
                builder.AddAttribute(6, "Color", MafiaColor);
                builder.AddAttribute(7, "Size", Size.Medium);
                builder.CloseComponent();
            }
            else if (!string.IsNullOrEmpty(Icon) && MafiaColor.HasValue)
            {
                builder.OpenComponent<MudIcon>(8);
                builder.AddAttribute(9, "Icon", Icon);
                builder.AddAttribute(10, "Size", Size.Medium);
                builder.AddAttribute(11, "Class", "mafia-text-secondary");
                builder.AddAttribute(12, "Style", !string.IsNullOrEmpty(IconColor) ? "fill: " + IconColor + ";" : string.Empty);
                builder.CloseComponent();
            }
            else if (!string.IsNullOrEmpty(Icon))
            {
                builder.OpenComponent<MudIcon>(13);
                builder.AddAttribute(14, "Icon", Icon);
                builder.AddAttribute(15, "Size", Size.Medium);
                builder.AddAttribute(16, "Class", "mafia-text-secondary");
                builder.CloseComponent();
            }
        }

        private void BuildValueRow(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudTooltip>(0);
            builder.AddAttribute(1, "Text", ValueTooltip);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)BuildValue);
            builder.CloseComponent();

            // The history button appears only when it is enabled and both PlayerId and MetricType
            // have values, so OpenHistoryDrawer never runs without the data it needs.
            if (ShowHistoryButton && PlayerId.HasValue && MetricType.HasValue)
            {
                builder.OpenComponent<MudTooltip>(3);
                builder.AddAttribute(4, "Text", "История метрики");
                builder.AddAttribute(5, "ChildContent", (RenderFragment)(tooltipBuilder =>
                {
                    // SubscriptionLockWrapper wraps the button, so what the user actually sees of
                    // it depends on that wrapper.
                    tooltipBuilder.OpenComponent<SubscriptionLockWrapper>(0);
                    tooltipBuilder.AddAttribute(1, "ChildContent", (RenderFragment)(lockBuilder =>
                    {
                        lockBuilder.OpenComponent<MudButton>(0);
                        lockBuilder.AddAttribute(1, "StartIcon", HistoryButtonIcon);
                        lockBuilder.AddAttribute(2, "Variant", Variant.Outlined);
                        lockBuilder.AddAttribute(3, "Color", Color.Primary);
                        lockBuilder.AddAttribute(4, "Size", Size.Small);
                        // Creating the callback with this as receiver means Blazor re-renders this
                        // component after OpenHistoryDrawer completes.
                        lockBuilder.AddAttribute(5, "OnClick", EventCallback.Factory.Create<MouseEventArgs>(this, OpenHistoryDrawer));
                        lockBuilder.AddAttribute(6, "Class", "metric-history-btn");
                        lockBuilder.AddAttribute(7, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddMarkupContent(0, "История")));
                        lockBuilder.CloseComponent();
                    }));
                    tooltipBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Different sequence numbers (0 for the link, 10 for the bare text) let the renderer tell
        /// the two branches apart when ValueLink switches between null and a value.
        /// </summary>
        private void BuildValue(RenderTreeBuilder builder)
        {
            if (ValueLink != null)
            {
                builder.OpenComponent<MudLink>(0);
                builder.AddAttribute(1, "Href", ValueLink);
                // Target _blank opens the link in a new browser tab or window.
                builder.AddAttribute(2, "Target", "_blank");
                builder.AddAttribute(3, "ChildContent", (RenderFragment)BuildValueText);
                builder.CloseComponent();
            }
            else
            {
                BuildValueText(builder);
            }
        }

        /// <summary>
        /// The formatted number and Suffix are added as separate text nodes with no separator, so
        /// any spacing has to be part of Suffix.
        /// </summary>
        private void BuildValueText(RenderTreeBuilder builder)
        {
            builder.OpenComponent<MudText>(10);
            builder.AddAttribute(11, "Typo", Typo.h5);
            builder.AddAttribute(12, "Class", "mafia-text-primary");
            builder.AddAttribute(13, "ChildContent", (RenderFragment)(textBuilder =>
            {
                textBuilder.AddContent(0, FormatValue());
                textBuilder.AddContent(1, Suffix);
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// A non-null DisplayValueSelector result is used as is. If the selector is absent or
        /// returns null, the value is formatted with at most one decimal under the current culture,
        /// for example 12.345 becomes "12.3", 7 becomes "7" and 0.96 becomes "1".
        /// </summary>
        private string FormatValue()
        {
            return DisplayValueSelector?.Invoke(Value) ?? Convert.ToDouble(Value).ToString("0.#");
        }

        /// <summary>
        /// Both ranking branches show the same interpolated text. The preliminary branch adds a "≈
        /// " prefix, its own style and a tooltip with PreliminaryEstimateNote.
        /// </summary>
        private void BuildRanking(RenderTreeBuilder builder)
        {
            if (IsPreliminaryEstimate)
            {
                builder.OpenComponent<MudTooltip>(0);
                builder.AddAttribute(1, "Text", PreliminaryEstimateNote);
                builder.AddAttribute(2, "ChildContent", (RenderFragment)(tooltipBuilder =>
                {
                    tooltipBuilder.OpenComponent<MudText>(0);
                    tooltipBuilder.AddAttribute(1, "Typo", Typo.caption);
                    tooltipBuilder.AddAttribute(2, "Style", PreliminaryRankingTextStyle);
                    tooltipBuilder.AddAttribute(3, "ChildContent", (RenderFragment)(textBuilder =>
                    {
                        textBuilder.AddMarkupContent(0, "≈ ");
                        textBuilder.AddContent(1, RankingHelper.GetInterpolatedRankingText<TNumber>(Value, GlobalStats));
                    }));
                    tooltipBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<MudText>(3);
                builder.AddAttribute(4, "Typo", Typo.caption);
                builder.AddAttribute(5, "Style", RankingTextStyle);
                builder.AddAttribute(6, "ChildContent", (RenderFragment)(textBuilder =>
                    textBuilder.AddContent(0, RankingHelper.GetInterpolatedRankingText<TNumber>(Value, GlobalStats))));
                builder.CloseComponent();
            }

            // The info button has no click handler; it only serves as the hover target for
            // TopTooltipText.
            if (ShowTopTooltip)
            {
                builder.OpenComponent<MudTooltip>(7);
                builder.AddAttribute(8, "Text", TopTooltipText);
                builder.AddAttribute(9, "ChildContent", (RenderFragment)(tooltipBuilder =>
                {
                    tooltipBuilder.OpenComponent<MudIconButton>(0);
                    tooltipBuilder.AddAttribute(1, "Icon", InfoButtonIcon);
                    tooltipBuilder.AddAttribute(2, "Size", Size.Small);
                    tooltipBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }
    }
}

/*
 * Shows a titled row of referee avatars, one for each entry in TopN, each labelled with that
 * referee's average extra points and sized by its position in the list. The entries share the row
 * width equally. Numbers are formatted with the invariant culture, so the decimal separator does
 * not follow the user's locale. When TopN is null or empty, a short text placeholder is shown
 * instead of the avatars.
 */
using System;
using System.Globalization;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.WebUI.Components.Common;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Players;

public class TopNRefereesComponent : ComponentBase
{
    [Parameter]
    public PlayerRefereePairCustomResultDto[] TopN { get; set; }

    [Parameter]
    public string Title { get; set; }

    [Parameter]
    public string ClickUrlTemplate { get; set; }

    [Parameter]
    public Typo TitleTypo { get; set; } = Typo.h6;

    /// <summary>
    /// Sizes are matched to TopN by index: with the defaults, the first referee gets Large and the
    /// next two get Medium. Each render reads Sizes[i] for every TopN entry, so Sizes must hold at
    /// least as many entries as TopN.
    /// </summary>
    [Parameter]
    public Size[] Sizes { get; set; } = [Size.Large, Size.Medium, Size.Medium];

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<MudStack>(0);
        __builder.AddComponentParameter(1, "Class", "d-flex flex-wrap");
        __builder.AddAttribute(2, "ChildContent", (RenderFragment)((RenderTreeBuilder __builder2) =>
        {
            __builder2.OpenComponent<MudText>(3);
            __builder2.AddComponentParameter(4, "Align", Align.Center);
            __builder2.AddComponentParameter(5, "Class", "align-self-center");
            __builder2.AddComponentParameter(6, "Typo", TitleTypo);
            __builder2.AddAttribute(7, "ChildContent", (RenderFragment)((RenderTreeBuilder __builder3) =>
            {
                __builder3.AddContent(8, Title);
            }
            ));
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(9, "\n    ");
            __builder2.OpenComponent<MudStack>(10);
            __builder2.AddComponentParameter(11, "Class", "d-flex align-self-center align-items-end flex-wrap");
            __builder2.AddComponentParameter(12, "Row", true);
            __builder2.AddComponentParameter(13, "Spacing", 0);
            __builder2.AddAttribute(14, "ChildContent", (RenderFragment)((RenderTreeBuilder __builder3) =>
            {
                // Avatars render only when there is at least one entry. A null or empty array
                // falls through to the placeholder text below.
                if (TopN != null && TopN.Length != 0)
                {
                    for (int i = 0; i < TopN.Length; i++)
                    {
                        PlayerRefereePairCustomResultDto referee = TopN[i];
                        Size size = Sizes[i];
                        // The text is kept as a FormattableString so the culture is chosen at
                        // ToString time. For example, 12 games with an average of 1.5 gives "Игр:
                        // 12 Доп: 1.50".
                        FormattableString tooltipText = $"{referee.Referee.Name} Игр: {referee.GamesCount} Доп: {referee.AveragePoints:F2}";
                        FormattableString label = $"({referee.AveragePoints:F2})";
                        // Each entry gets an equal share of the width. With three entries, 100 / 3
                        // formats to "33.33%", and the invariant culture keeps a dot rather than a
                        // comma, as CSS expects.
                        string width = (100.0 / TopN.Length).ToString("F2", CultureInfo.InvariantCulture) + "%";
                        __builder3.OpenComponent<MudPaper>(15);
                        __builder3.AddComponentParameter(16, "Elevation", 0);
                        __builder3.AddComponentParameter(17, "Width", width);
                        __builder3.AddAttribute(18, "ChildContent", (RenderFragment)((RenderTreeBuilder __builder4) =>
                        {
                            __builder4.OpenComponent<PlayerAvatarComponent>(19);
                            __builder4.AddComponentParameter(20, "Label", label.ToString(CultureInfo.InvariantCulture));
                            __builder4.AddComponentParameter(21, "OpponentPlayer", referee.Referee);
                            __builder4.AddComponentParameter(22, "Size", size);
                            __builder4.AddComponentParameter(23, "TooltipText", tooltipText.ToString(CultureInfo.InvariantCulture));
                            __builder4.AddComponentParameter(24, "ClickUrlTemplate", ClickUrlTemplate);
                            __builder4.CloseComponent();
                        }
                        ));
                        __builder3.CloseComponent();
                    }
                    // This return leaves only the child-content lambda, which skips the
                    // placeholder. The enclosing stack is still closed by the outer builder.
                    return;
                }
                __builder3.OpenComponent<MudText>(25);
                __builder3.AddComponentParameter(26, "Typo", Typo.body2);
                __builder3.AddAttribute(27, "ChildContent", (RenderFragment)((RenderTreeBuilder __builder4) =>
                {
                    __builder4.AddMarkupContent(28, "Мало данных");
                }
                ));
                __builder3.CloseComponent();
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
    }
}

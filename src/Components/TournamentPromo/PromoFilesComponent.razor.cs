/*
 * Renders download cards for a tournament's generated promo files: player badges and table
 * seating, each offered as PDF and HTML. The render tree is built by hand in C#. BuildRenderTree
 * wraps everything in a small MudContainer, and BuildStack lays out both sections plus an optional
 * error alert. BuildSection draws one titled card with a grid, and BuildFileItem draws the card
 * for each format. A format with no URL shows a spinner; once the parent passes a PromoFiles value
 * with that URL set, the same slot renders a download button instead.
 */
using CalnoLix.Models.DTOs.TournamentPromo;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MudBlazor;

namespace CalnoLix.WebUI.Components.TournamentPromo;

public class PromoFilesComponent : ComponentBase
{
    /// <summary>
    /// SVG markup strings, not file paths: they are passed as the Icon of MudIcon and the StartIcon
    /// of MudButton.
    /// </summary>
    private const string PdfIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 2H8c-1.1 0-2 .9-2 2v12c0 1.1.9 2 2 2h12c1.1 0 2-.9 2-2V4c0-1.1-.9-2-2-2zm-8.5 7.5c0 .83-.67 1.5-1.5 1.5H9v2H7.5V7H10c.83 0 1.5.67 1.5 1.5v1zm5 2c0 .83-.67 1.5-1.5 1.5h-2.5V7H15c.83 0 1.5.67 1.5 1.5v3zm4-3H19v1h1.5V11H19v2h-1.5V7h3v1.5zM9 9.5h1v-1H9v1zM4 6H2v14c0 1.1.9 2 2 2h14v-2H4V6zm10 5.5h1v-3h-1v3z\"/>";
    private const string HtmlIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M3.5,9H5v6H3.5v-2.5h-2V15H0V9h1.5v2h2V9z M17.5,9H13c-0.55,0-1,0.45-1,1v5h1.5v-4.5h1V14H16v-3.51h1V15h1.5v-5 C18.5,9.45,18.05,9,17.5,9z M11,9H6v1.5h1.75V15h1.5v-4.5H11V9z M24,15v-1.5h-2.5V9H20v6H24z\"/></g>";
    private const string DownloadIcon = "<g><rect fill=\"none\" height=\"24\" width=\"24\"/></g><g><path d=\"M5,20h14v-2H5V20z M19,9h-4V3H9v6H5l7,7L19,9z\"/></g>";

    /// <summary>
    /// The parent supplies this value, and ComponentBase re-renders whenever a new value is set, so
    /// generation progress shows up here only through fresh parameters from the parent.
    /// </summary>
    [Parameter]
    public required TournamentPromoFilesDto PromoFiles { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // When no value has arrived, nothing is rendered; every builder below reads PromoFiles
        // without further null checks.
        if (PromoFiles is null)
        {
            return;
        }

        builder.OpenElement(0, "div");
        builder.OpenComponent<MudContainer>(1);
        builder.AddComponentParameter(2, "MaxWidth", MaxWidth.Small);
        builder.AddComponentParameter(3, "Class", "pa-0");
        // The cast is needed because AddComponentParameter takes an object, so the method group
        // must be given a delegate type. BuildStack runs when MudContainer renders its child
        // content and reads PromoFiles at that time.
        builder.AddComponentParameter(4, "ChildContent", (RenderFragment)BuildStack);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildStack(RenderTreeBuilder builder)
    {
        builder.OpenComponent<MudStack>(0);
        builder.AddComponentParameter(1, "ChildContent", (RenderFragment)(content =>
        {
            // The sequence values 0 and 1 become region sequences inside BuildSection. Numbering
            // restarts within each region, so both sections reuse the same inner numbers without
            // the renderer's diff mixing them up. The title embeds BadgesCount, e.g. 24 gives "(24
            // шт.)".
            BuildSection(content, 0, $"Бейджи игроков ({PromoFiles.BadgesCount} шт.)",
                PromoFiles.GeneratedPlayerBadgesPdfUrl, PromoFiles.GeneratedPlayerBadgesHtmlUrl);
            BuildSection(content, 1, "Рассадка по столам",
                PromoFiles.GeneratedTableBadgesPdfUrl, PromoFiles.GeneratedTableBadgesHtmlUrl);

            // A null, empty or whitespace-only message renders no alert. The alert has its own
            // sequence 2, so showing or hiding it does not change how the two sections are matched
            // between renders.
            if (!string.IsNullOrWhiteSpace(PromoFiles.ErrorMessage))
            {
                content.OpenComponent<MudAlert>(2);
                content.AddComponentParameter(3, "Severity", Severity.Error);
                content.AddComponentParameter(4, "Dense", true);
                content.AddComponentParameter(5, "Class", "promo-alert");
                content.AddComponentParameter(6, "ChildContent", (RenderFragment)(alert => alert.AddContent(0, PromoFiles.ErrorMessage)));
                content.CloseComponent();
            }
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The method is static and gets all its data through arguments. A null or blank pdfUrl or
    /// htmlUrl means that file is not available yet, and the slot shows the progress state.
    /// </summary>
    private static void BuildSection(RenderTreeBuilder builder, int sequence, string title, string? pdfUrl, string? htmlUrl)
    {
        // The region isolates this section's sequence numbers from any sibling section's.
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudCard>(0);
        builder.AddComponentParameter(1, "Elevation", 3);
        builder.AddComponentParameter(2, "Class", "mafia-paper-dark p-2 pt-0");
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(card =>
        {
            card.OpenComponent<MudText>(0);
            card.AddComponentParameter(1, "Typo", Typo.h5);
            card.AddComponentParameter(2, "Align", Align.Center);
            card.AddComponentParameter(3, "ChildContent", (RenderFragment)(text => text.AddContent(0, title)));
            card.CloseComponent();

            card.OpenComponent<MudGrid>(4);
            card.AddComponentParameter(5, "ChildContent", (RenderFragment)(grid =>
            {
                // The colour chosen here (Error for PDF, Info for HTML) is reused for the icon,
                // the button and the spinner of that format.
                BuildFileItem(grid, 0, PdfIcon, Color.Error, "PDF", pdfUrl);
                BuildFileItem(grid, 1, HtmlIcon, Color.Info, "HTML", htmlUrl);
            }));
            card.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private static void BuildFileItem(RenderTreeBuilder builder, int sequence, string icon, Color color, string label, string? url)
    {
        // The caller's sequence keeps the PDF and HTML items distinct even though both use the
        // same inner numbers 0 to 3.
        builder.OpenRegion(sequence);
        builder.OpenComponent<MudItem>(0);
        // Each item takes a full row on extra-small screens and half a row from medium width up,
        // so the two formats sit side by side on wider layouts.
        builder.AddComponentParameter(1, "xs", 12);
        builder.AddComponentParameter(2, "md", 6);
        builder.AddComponentParameter(3, "ChildContent", (RenderFragment)(item =>
        {
            item.OpenComponent<MudCard>(0);
            item.AddComponentParameter(1, "Elevation", 3);
            item.AddComponentParameter(2, "Class", "mafia-paper-light");
            item.AddComponentParameter(3, "ChildContent", (RenderFragment)(card =>
            {
                card.OpenComponent<MudStack>(0);
                card.AddComponentParameter(1, "Spacing", 2);
                card.AddComponentParameter(2, "ChildContent", (RenderFragment)(stack =>
                {
                    stack.OpenComponent<MudStack>(0);
                    stack.AddComponentParameter(1, "Row", true);
                    stack.AddComponentParameter(2, "AlignItems", (AlignItems?)AlignItems.Center);
                    stack.AddComponentParameter(3, "Justify", (Justify?)Justify.Center);
                    stack.AddComponentParameter(4, "Spacing", 1);
                    stack.AddComponentParameter(5, "Class", "promo-icon-title pt-2");
                    stack.AddComponentParameter(6, "ChildContent", (RenderFragment)(header =>
                    {
                        header.OpenComponent<MudIcon>(0);
                        header.AddComponentParameter(1, "Icon", icon);
                        header.AddComponentParameter(2, "Color", color);
                        header.AddComponentParameter(3, "Size", Size.Large);
                        header.CloseComponent();

                        header.OpenComponent<MudText>(4);
                        header.AddComponentParameter(5, "Typo", Typo.h5);
                        header.AddComponentParameter(6, "ChildContent", (RenderFragment)(text => text.AddContent(0, label)));
                        header.CloseComponent();
                    }));
                    stack.CloseComponent();

                    // The button and the progress stack use different sequence numbers (7 and 15).
                    // When a URL first appears, the diff therefore removes the progress stack and
                    // inserts a new button instead of trying to update one component into another.
                    if (!string.IsNullOrWhiteSpace(url))
                    {
                        stack.OpenComponent<MudButton>(7);
                        stack.AddComponentParameter(8, "Variant", Variant.Filled);
                        stack.AddComponentParameter(9, "Color", color);
                        stack.AddComponentParameter(10, "StartIcon", DownloadIcon);
                        // Setting Href makes the button act as a link, and the "_blank" target
                        // opens the file in a new browser tab.
                        stack.AddComponentParameter(11, "Href", url);
                        stack.AddComponentParameter(12, "Target", "_blank");
                        stack.AddComponentParameter(13, "Size", Size.Large);
                        stack.AddComponentParameter(14, "ChildContent", (RenderFragment)(button => button.AddContent(0, $"Скачать {label}")));
                        stack.CloseComponent();
                    }
                    else
                    {
                        // The placeholder is an indeterminate spinner with text, with no timeout
                        // or retry here; it stays until the parent supplies a non-blank URL.
                        stack.OpenComponent<MudStack>(15);
                        stack.AddComponentParameter(16, "Spacing", 1);
                        stack.AddComponentParameter(17, "AlignItems", (AlignItems?)AlignItems.Center);
                        stack.AddComponentParameter(18, "Class", "promo-progress");
                        stack.AddComponentParameter(19, "ChildContent", (RenderFragment)(progress =>
                        {
                            progress.OpenComponent<MudProgressCircular>(0);
                            progress.AddComponentParameter(1, "Color", color);
                            progress.AddComponentParameter(2, "Size", Size.Medium);
                            progress.AddComponentParameter(3, "Indeterminate", true);
                            progress.CloseComponent();

                            progress.OpenComponent<MudText>(4);
                            progress.AddComponentParameter(5, "Typo", Typo.button);
                            progress.AddComponentParameter(6, "Color", Color.Secondary);
                            // The label is interpolated into the status text, e.g. "PDF
                            // генерируется...".
                            progress.AddComponentParameter(7, "ChildContent", (RenderFragment)(text => text.AddContent(0, $"{label} генерируется...")));
                            progress.CloseComponent();
                        }));
                        stack.CloseComponent();
                    }
                }));
                card.CloseComponent();
            }));
            item.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }
}

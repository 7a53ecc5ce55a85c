/*
 * Renders a newspaper-style masthead for a fantasy league: a container with an optional background
 * image holds a top row with price, prize pool and date, then a large title, then an edition row
 * where the subtitle sits between two organization logos. Private helpers compute all displayed
 * text from the component parameters on each render. Whether the subtitle contains a Cyrillic
 * letter decides the title language and the date wording and culture, while price and prize pool
 * always use the ru-RU culture. The breakpoint inherited from the base class sets the outer stack
 * spacing and chooses which background image is used.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using System.Globalization;
using System.Text.RegularExpressions;
using CalnoLix.Utils;
using MudBlazor;

namespace CalnoLix.WebUI.Components.FantasyLeague;

public class FantasyMastheadComponent : BaseViewComponent
{
    [Parameter]
    public string? Subtitle { get; set; } = string.Empty;

    [Parameter]
    public DateTime? StartDate { get; set; }

    [Parameter]
    public DateTime? EndDate { get; set; }

    [Parameter]
    public decimal? Price { get; set; }

    [Parameter]
    public decimal? PrizePool { get; set; }

    [Parameter]
    public string? ImageUrl { get; set; }

    [Parameter]
    public string? MobileImageUrl { get; set; }

    [Parameter]
    public int? OrganizationId { get; set; }

    /// <summary>
    /// Cached culture used for both money amounts whatever the subtitle language, and for dates
    /// only when the subtitle is Cyrillic; it supplies a comma decimal separator, so 20.50
    /// formatted with "0.##" renders as "20,5".
    /// </summary>
    private static readonly CultureInfo DisplayCulture = CultureInfo.GetCultureInfo("ru-RU");

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are literals that are unique across the whole method, including the
        // nested fragments, so Blazor's diff can match frames between renders; a new element needs
        // new numbers rather than reused ones.
        builder.OpenElement(0, "div");
        builder.OpenComponent<MudStack>(1);
        builder.AddComponentParameter(2, "Class", GetMastheadClass());
        builder.AddComponentParameter(3, "AlignItems", (AlignItems?)AlignItems.Center);
        builder.AddComponentParameter(4, "Justify", (Justify?)Justify.Center);
        // Layouts at Md and wider get spacing 5 between the three rows; narrower layouts collapse
        // it to 0.
        builder.AddComponentParameter(5, "Spacing", CurrentBreakpoint >= Breakpoint.Md ? 5 : 0);
        builder.AddComponentParameter(6, "Style", GetBackgroundImageStyle());
        builder.AddComponentParameter(7, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<MudStack>(8);
            content.AddComponentParameter(9, "Row", true);
            content.AddComponentParameter(10, "Class", "masthead-top");
            content.AddComponentParameter(11, "AlignItems", (AlignItems?)AlignItems.Center);
            content.AddComponentParameter(12, "Justify", (Justify?)Justify.SpaceBetween);
            content.AddComponentParameter(13, "Spacing", 2);
            content.AddComponentParameter(14, "ChildContent", (RenderFragment)(top =>
            {
                top.OpenComponent<MudText>(15);
                top.AddComponentParameter(16, "Class", "masthead-info");
                // The helper returns null for a missing or zero price, and that null becomes an
                // empty string, so the MudText element is still emitted, only without text.
                top.AddComponentParameter(17, "ChildContent", (RenderFragment)(text => text.AddContent(18, GetLeaguePriceDisplay() ?? string.Empty)));
                top.CloseComponent();

                top.OpenComponent<MudText>(19);
                top.AddComponentParameter(20, "Class", "masthead-prize");
                top.AddComponentParameter(21, "ChildContent", (RenderFragment)(text => text.AddContent(22, GetLeaguePrizePoolDisplay() ?? string.Empty)));
                top.CloseComponent();

                top.OpenComponent<MudText>(23);
                top.AddComponentParameter(24, "Class", "masthead-date");
                top.AddComponentParameter(25, "ChildContent", (RenderFragment)(text => text.AddContent(26, GetLeagueDateDisplay())));
                top.CloseComponent();
            }));
            content.CloseComponent();

            content.OpenComponent<MudText>(27);
            content.AddComponentParameter(28, "Class", "newspaper-title");
            content.AddComponentParameter(29, "ChildContent", (RenderFragment)(text => text.AddContent(30, GetTitleText())));
            content.CloseComponent();

            content.OpenComponent<MudStack>(31);
            content.AddComponentParameter(32, "Row", true);
            content.AddComponentParameter(33, "Class", "edition");
            content.AddComponentParameter(34, "AlignItems", (AlignItems?)AlignItems.Center);
            content.AddComponentParameter(35, "Justify", (Justify?)Justify.Center);
            content.AddComponentParameter(36, "Spacing", 3);
            content.AddComponentParameter(37, "ChildContent", (RenderFragment)(edition =>
            {
                // Logos appear only when an organization id is given, and both images share one
                // per-organization CSS class; with no id the subtitle is the only content of the
                // edition row.
                if (OrganizationId.HasValue)
                {
                    edition.OpenComponent<MudImage>(38);
                    edition.AddComponentParameter(39, "Src", MafiaHelpers.GetOrganizationLogo(OrganizationId.Value));
                    edition.AddComponentParameter(40, "Alt", "Organization Logo");
                    edition.AddComponentParameter(41, "Class", "masthead-org-logo " + GetOrganizationLogoClass());
                    edition.CloseComponent();
                }

                // A null subtitle adds no text; the parameter defaults to an empty string.
                edition.AddContent(42, Subtitle);

                if (OrganizationId.HasValue)
                {
                    edition.OpenComponent<MudImage>(43);
                    edition.AddComponentParameter(44, "Src", MafiaHelpers.GetOrganizationLogo2(OrganizationId.Value));
                    edition.AddComponentParameter(45, "Alt", "Organization Logo");
                    edition.AddComponentParameter(46, "Class", "masthead-org-logo " + GetOrganizationLogoClass());
                    edition.CloseComponent();
                }
            }));
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseElement();
    }

    private string GetMastheadClass()
    {
        return HasAnyBackgroundImage()
            ? "masthead has-background"
            : "masthead";
    }

    /// <summary>
    /// Checks both URLs regardless of breakpoint, so the has-background class can be set while
    /// GetBackgroundImageStyle returns null, e.g. when only MobileImageUrl is given and the
    /// breakpoint is Sm or wider.
    /// </summary>
    private bool HasAnyBackgroundImage()
    {
        return !string.IsNullOrWhiteSpace(ImageUrl) ||
               !string.IsNullOrWhiteSpace(MobileImageUrl);
    }

    private string? GetBackgroundImageStyle()
    {
        // Below Sm the mobile URL wins if it is non-blank; otherwise, and on all wider screens,
        // ImageUrl is used, and a blank result yields no inline style.
        var selectedImageUrl = CurrentBreakpoint < Breakpoint.Sm && !string.IsNullOrWhiteSpace(MobileImageUrl)
            ? MobileImageUrl
            : ImageUrl;

        if (string.IsNullOrWhiteSpace(selectedImageUrl))
        {
            return null;
        }

        return $"background-image: url('{selectedImageUrl}'); background-size: cover; background-position: center;";
    }

    private string GetOrganizationLogoClass()
    {
        return OrganizationId.HasValue
            ? MafiaHelpers.GetOrganizationLogoClass(OrganizationId.Value)
            : string.Empty;
    }

    /// <summary>
    /// One Cyrillic letter anywhere in the subtitle switches the title to Russian; Ё and ё are
    /// listed separately because they fall outside the А-я code point range, and
    /// GetLeagueDateDisplay repeats the same test, so the two must change together.
    /// </summary>
    private string GetTitleText()
    {
        var isRussianSubtitle = !string.IsNullOrEmpty(Subtitle) &&
                                Regex.IsMatch(Subtitle, "[А-Яа-яЁё]");

        return isRussianSubtitle ? "Фэнтези Лига" : "Fantasy League";
    }

    private string? GetLeaguePriceDisplay()
    {
        // Null or zero hides the price; decimal equality ignores scale, so 0.00 also counts as
        // zero.
        if (!Price.HasValue || Price.Value == decimal.Zero)
        {
            return null;
        }

        // "0.##" keeps at most two decimals, drops trailing zeros and adds no group separators:
        // 1500 gives "1500" and 20.50 gives "20,5".
        var formattedPrice = Price.Value.ToString("0.##", DisplayCulture);
        return "ЦЕНА: €" + formattedPrice;
    }

    private string? GetLeaguePrizePoolDisplay()
    {
        if (!PrizePool.HasValue || PrizePool.Value == decimal.Zero)
        {
            return null;
        }

        // Formatting matches the price, with no thousands grouping, so 10000 shows as "10000".
        var formattedPrizePool = PrizePool.Value.ToString("0.##", DisplayCulture);
        return "Призовой фонд - $" + formattedPrizePool;
    }

    private string GetLeagueDateDisplay()
    {
        var isRussianSubtitle = !string.IsNullOrEmpty(Subtitle) &&
                                Regex.IsMatch(Subtitle, "[А-Яа-яЁё]");

        // Month names in the output follow whichever culture is chosen here.
        var dateCulture = isRussianSubtitle
            ? DisplayCulture
            : CultureInfo.GetCultureInfo("en-US");

        if (!StartDate.HasValue && !EndDate.HasValue)
        {
            return isRussianSubtitle
                ? "Дата будет объявлена"
                : "Date to be announced";
        }

        // When both dates are set, the comparison uses .Date, so two values on the same calendar
        // day with different times collapse into one date; otherwise the two dates are joined with
        // an en dash.
        if (StartDate.HasValue && EndDate.HasValue)
        {
            if (StartDate.Value.Date == EndDate.Value.Date)
            {
                return FormatDate(StartDate.Value, dateCulture);
            }

            return $"{FormatDate(StartDate.Value, dateCulture)} – {FormatDate(EndDate.Value, dateCulture)}";
        }

        // At this point exactly one of the two dates is set, and the null-coalesce picks whichever
        // it is.
        var singleDate = StartDate ?? EndDate;
        return singleDate.HasValue
            ? FormatDate(singleDate.Value, dateCulture)
            : string.Empty;
    }

    private string FormatDate(DateTime value, CultureInfo culture)
    {
        // Pattern gives the day without a leading zero, the full month name and a four-digit year,
        // in the supplied culture.
        return value.ToString("d MMMM yyyy", culture);
    }
}

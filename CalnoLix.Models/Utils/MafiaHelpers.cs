using CalnoLix.Models;

namespace CalnoLix.Utils;

/// <summary>
/// Display helpers shared by the pages. Organization logos live under /images/orgs/ as
/// {slug}.svg (main logo) and {slug}-2.svg (second logo of the fantasy masthead), with the slugs
/// imafia, fiim, eg, mafgame, clm, aml, mafclub and "default" for anything else.
/// </summary>
public static class MafiaHelpers
{
    private const string OrganizationLogoFolder = "/images/orgs/";
    private const int MaxIMafiaTournamentStatus = 5;

    /// <summary>
    /// The organizations' sites (those the nickname register reads profiles from), matched against
    /// a URL's host; MafClub has no known site.
    /// </summary>
    private static readonly (string Domain, MafiaOrganizations Organization)[] OrganizationDomains =
    [
        ("imafia.org", MafiaOrganizations.iMafia),
        ("mafiaworldtour.com", MafiaOrganizations.FIIM),
        ("emotion.games", MafiaOrganizations.EmotionGames),
        ("mafgame.org", MafiaOrganizations.MafGame),
        ("clmfederation.com", MafiaOrganizations.CLM),
        ("mafiaratings.com", MafiaOrganizations.AML),
    ];

    public static string GetOrganizationLogo(int organization) =>
        $"{OrganizationLogoFolder}{GetOrganizationSlug(organization)}.svg";

    /// <summary>
    /// The logo of the organization whose site the URL points to (a tournament or profile page),
    /// or null when the URL is empty or on no known site.
    /// </summary>
    public static string? GetOrganizationLogo(this string? url)
    {
        var organization = GetOrganizationByUrl(url);
        return organization is null ? null : GetOrganizationLogo((int)organization.Value);
    }

    public static string GetOrganizationLogo2(int organization) =>
        $"{OrganizationLogoFolder}{GetOrganizationSlug(organization)}-2.svg";

    /// <summary>A CSS class per organization, e.g. "org-logo-imafia", for logo-specific sizing.</summary>
    public static string GetOrganizationLogoClass(int organization) =>
        $"org-logo-{GetOrganizationSlug(organization)}";

    /// <summary>
    /// The badge of an iMafia tournament status level; levels above the highest known badge show
    /// the highest one.
    /// </summary>
    public static string GetIMafiaTournamentStatusImage(int status) =>
        $"{OrganizationLogoFolder}imafia-status-{Math.Clamp(status, 1, MaxIMafiaTournamentStatus)}.svg";

    /// <summary>
    /// Trims a user-entered link and gives it an https:// scheme when it has none; the trailing
    /// slash is dropped. Null or blank input gives null.
    /// </summary>
    public static string? NormalizeUrl(string? url)
    {
        if (string.IsNullOrWhiteSpace(url))
            return null;

        var normalized = url.Trim();
        if (!normalized.Contains("://", StringComparison.Ordinal))
            normalized = "https://" + normalized.TrimStart('/');

        return normalized.TrimEnd('/');
    }

    /// <summary>Gold, silver and bronze chips for the podium; other places keep the default look.</summary>
    public static string PlaceToStyle(int place) => place switch
    {
        1 => "background-color: #FFD700; color: #3E2F00; font-weight: 600;",
        2 => "background-color: #C0C0C0; color: #2B2B2B; font-weight: 600;",
        3 => "background-color: #CD7F32; color: #FFFFFF; font-weight: 600;",
        _ => string.Empty
    };

    /// <summary>The Russian ordinal of a place, e.g. "3-е место"; a place of 0 or less is unknown.</summary>
    public static string PlaceToString(int place) =>
        place > 0 ? $"{place}-е место" : "—";

    /// <summary>
    /// A red-to-green colour for an Elo status: 0 gives pure red, 5 pure green.
    /// </summary>
    public static string GetColorByEloStatus(this EloStatusEnum status)
    {
        const int max = (int)EloStatusEnum.Elite;
        var value = Math.Clamp((int)status, 0, max);
        var green = value * 255 / max;
        return $"rgb({255 - green}, {green}, 0)";
    }

    /// <summary>The Russian word for "players" agreeing with the count: 1 игрок, 2 игрока, 5 игроков.</summary>
    public static string PlayersToPlural(this int count)
    {
        var n = Math.Abs(count) % 100;
        if (n is >= 11 and <= 14)
            return "игроков";

        return (n % 10) switch
        {
            1 => "игрок",
            2 or 3 or 4 => "игрока",
            _ => "игроков"
        };
    }

    private static string GetOrganizationSlug(int organization) => (MafiaOrganizations)organization switch
    {
        MafiaOrganizations.iMafia => "imafia",
        MafiaOrganizations.FIIM => "fiim",
        MafiaOrganizations.EmotionGames => "eg",
        MafiaOrganizations.MafGame => "mafgame",
        MafiaOrganizations.CLM => "clm",
        MafiaOrganizations.AML => "aml",
        MafiaOrganizations.MafamClub => "mafclub",
        _ => "default"
    };

    private static MafiaOrganizations? GetOrganizationByUrl(string? url)
    {
        var normalized = NormalizeUrl(url);
        if (normalized is null || !Uri.TryCreate(normalized, UriKind.Absolute, out var uri))
            return null;

        var host = uri.Host.ToLowerInvariant();
        foreach (var (domain, organization) in OrganizationDomains)
        {
            if (host == domain || host.EndsWith("." + domain, StringComparison.Ordinal))
                return organization;
        }

        return null;
    }
}

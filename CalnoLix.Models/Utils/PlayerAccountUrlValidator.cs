/*
 * Validates a profile link in three steps that stop at the first failure: the link must be
 * non-blank, then an absolute http or https URL, then a known profile address form.
 */
using System.Text.RegularExpressions;
using FluentValidation;

namespace CalnoLix.Utils;

/// <summary>
/// Checks a link to a player's profile on one of the supported organization sites: the same
/// profile address forms the nickname register reads players from.
/// </summary>
public class PlayerAccountUrlValidator : AbstractValidator<string>
{
    private static readonly Regex[] ProfilePatterns =
    [
        new(@"^https?://imafia\.org/u/\d+$", RegexOptions.IgnoreCase),
        new(@"^https?://mafgame\.org/user/\d+/view$", RegexOptions.IgnoreCase),
        new(@"^https?://mafiaworldtour\.com/user/\d+/show$", RegexOptions.IgnoreCase),
        new(@"^https?://tournament\.emotion\.games/players/\d+$", RegexOptions.IgnoreCase),
        new(@"^https?://mafiaratings\.com/user_info\.php\?id=\d+$", RegexOptions.IgnoreCase),
        new(@"^https?://clmfederation\.com/players/\d+/?$", RegexOptions.IgnoreCase),
    ];

    public PlayerAccountUrlValidator()
    {
        // Cascade Stop ends the chain at the first failing check, so the Must lambdas never call
        // Trim on null. Each value is trimmed before checking, so surrounding spaces still pass,
        // and errors are reported under AccountUrl.
        RuleFor(url => url)
            .Cascade(CascadeMode.Stop)
            .NotEmpty()
            .WithMessage("Укажите ссылку на профиль.")
            .OverridePropertyName("AccountUrl")
            .Must(url => Uri.TryCreate(url.Trim(), UriKind.Absolute, out var uri)
                         && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
            .WithMessage("Ссылка должна начинаться с http:// или https://.")
            .Must(url => ProfilePatterns.Any(pattern => pattern.IsMatch(url.Trim())))
            .WithMessage("Ссылка не похожа на профиль игрока iMafia, MafGame, FIIM (mafiaworldtour.com), EmotionGames, MafiaRatings или CLM.");
    }
}

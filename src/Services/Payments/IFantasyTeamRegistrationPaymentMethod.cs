/*
 * Each payment method reports its kind, a sort order and a button CSS class. It builds button text
 * from an already formatted price and a notice text, and it asynchronously tries to start payment
 * for a league and team name, returning a bool.
 */
using CalnoLix.Models.DTOs.Fantasy;

namespace CalnoLix.WebUI.Services.Payments;

/// <summary>
/// Payment method abstraction for Fantasy team registration.
/// </summary>
public interface IFantasyTeamRegistrationPaymentMethod
{
    FantasyTeamRegistrationPaymentMethodKind Kind { get; }

    int Order { get; }

    string ButtonCssClass { get; }

    string GetButtonText(string formattedPrice);

    string GetNoticeText();

    Task<bool> TryStartAsync(FantasyLeagueDto league,
                             string teamName,
                             string userEmail,
                             string userUid,
                             string userName = null);
}

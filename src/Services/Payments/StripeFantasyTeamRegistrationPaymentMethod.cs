/*
 * Exposes the Stripe team-registration flow as the Stripe payment option, with Order 10 against
 * the manual options' 20. It uses the Stripe modifier CSS class, price-only button text and no
 * notice. Starting it forwards all arguments to the flow.
 */
using CalnoLix.Models.DTOs.Fantasy;

namespace CalnoLix.WebUI.Services.Payments;

public class StripeFantasyTeamRegistrationPaymentMethod(
    StripeFantasyTeamRegistrationPaymentFlow stripeFlow
) : IFantasyTeamRegistrationPaymentMethod
{
    public FantasyTeamRegistrationPaymentMethodKind Kind => FantasyTeamRegistrationPaymentMethodKind.Stripe;

    public int Order => 10;

    public string ButtonCssClass => "fantasy-team-name-submit-btn--stripe";

    public string GetButtonText(string formattedPrice)
        => $"Оплатить {formattedPrice}";

    public string? GetNoticeText() => null;

    public Task<bool> TryStartAsync(
        FantasyLeagueDto league,
        string teamName,
        string userEmail,
        string userUid,
        string? userName = null)
        => stripeFlow.TryStartAsync(league, teamName, userEmail, userUid, userName);
}

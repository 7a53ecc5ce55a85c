/*
 * Presents the registration payment flow as one selectable payment method. It supplies the
 * method's kind, its sort value, its button style and text, and an extra notice. The start call is
 * forwarded unchanged.
 */
using CalnoLix.Models.DTOs.Fantasy;

namespace CalnoLix.WebUI.Services.Payments;

public class WayForPayFantasyTeamRegistrationPaymentMethod : IFantasyTeamRegistrationPaymentMethod
{
    private readonly WayForPayFantasyTeamRegistrationPaymentFlow wayForPayFlow;

    public WayForPayFantasyTeamRegistrationPaymentMethod(WayForPayFantasyTeamRegistrationPaymentFlow wayForPayFlow)
    {
        this.wayForPayFlow = wayForPayFlow;
    }

    public FantasyTeamRegistrationPaymentMethodKind Kind => FantasyTeamRegistrationPaymentMethodKind.WayForPay;

    /// <summary>
    /// Fixed sort value of 20 that places this method among the others.
    /// </summary>
    public int Order => 20;

    public string ButtonCssClass => "fantasy-team-name-submit-btn--wayforpay";

    /// <summary>
    /// Puts the already formatted price after a fixed pay label.
    /// </summary>
    public string GetButtonText(string formattedPrice)
    {
        return $"Оплатить {formattedPrice}";
    }

    public string? GetNoticeText()
    {
        // Notice shown with this method, warning that the bank statement may name a different
        // seller.
        return "В банкинге в описании транзакции может быть указан другой продавец (например World Food Programme) — это особенности платежной системы.";
    }

    public Task<bool> TryStartAsync(
        FantasyLeagueDto league,
        string teamName,
        string userEmail,
        string userUid,
        string? userName = null)
    {
        // Passes all arguments straight through, including the optional user name.
        return this.wayForPayFlow.TryStartAsync(league, teamName, userEmail, userUid, userName);
    }
}

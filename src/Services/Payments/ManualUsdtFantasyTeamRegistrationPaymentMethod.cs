/*
 * Exposes the same manual flow as the ManualUsdt option. The button gets the USDT modifier class
 * and text naming USDT after the price. Starting it calls the flow's USDT-only entry point instead
 * of the general one.
 */
using CalnoLix.Models.DTOs.Fantasy;

namespace CalnoLix.WebUI.Services.Payments;

public class ManualUsdtFantasyTeamRegistrationPaymentMethod(
    ManualFantasyTeamRegistrationPaymentFlow manualFlow
    ) : IFantasyTeamRegistrationPaymentMethod
{
    public FantasyTeamRegistrationPaymentMethodKind Kind => FantasyTeamRegistrationPaymentMethodKind.ManualUsdt;
    public int Order => 20;
    public string ButtonCssClass => "fantasy-team-name-submit-btn--usdt";
    public string GetButtonText(string formattedPrice) => $"Оплатить {formattedPrice} в USDT";
    public string? GetNoticeText() => null;

    public Task<bool> TryStartAsync(FantasyLeagueDto league, string teamName, string userEmail, string userUid, string? userName = null)
        => manualFlow.TryStartUsdtOnlyAsync(league, teamName, userEmail, userUid, userName);
}

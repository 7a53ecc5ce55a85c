/*
 * Exposes the shared manual flow as the ManualAll payment option. The button shows only the price
 * and has no modifier class or notice. Starting it passes all arguments unchanged to the flow's
 * general TryStartAsync.
 */
using CalnoLix.Models.DTOs.Fantasy;

namespace CalnoLix.WebUI.Services.Payments;

public class ManualAllFantasyTeamRegistrationPaymentMethod(
    ManualFantasyTeamRegistrationPaymentFlow manualFlow
    ) : IFantasyTeamRegistrationPaymentMethod
{    
    public FantasyTeamRegistrationPaymentMethodKind Kind => FantasyTeamRegistrationPaymentMethodKind.ManualAll;
    /// <summary>
    /// Both manual methods use this same Order value, 20.
    /// </summary>
    public int Order => 20;
    public string ButtonCssClass => string.Empty;
    public string GetButtonText(string formattedPrice) => $"Оплатить {formattedPrice}";
    public string? GetNoticeText() => null;

    public Task<bool> TryStartAsync(FantasyLeagueDto league, string teamName, string userEmail, string userUid, string? userName = null)
        => manualFlow.TryStartAsync(league, teamName, userEmail, userUid, userName);
}

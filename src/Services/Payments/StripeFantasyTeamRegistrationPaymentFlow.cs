/*
 * Builds the Stripe start request for registering a team in a fantasy league. It checks the
 * league, team name and email, then packs the league id, team name and display name into a JSON
 * payload. The payload goes to the generic Stripe checkout flow under the kind
 * league.team_registration.
 */
using CalnoLix.Models.DTOs.Fantasy;
using CalnoLix.Models.Serialization;
using MudBlazor;

namespace CalnoLix.WebUI.Services.Payments;

public class StripeFantasyTeamRegistrationPaymentFlow(
    IStripeCheckoutPaymentFlow stripeCheckoutPaymentFlow,
    ISnackbar snackbar)
{
    public async Task<bool> TryStartAsync(
        FantasyLeagueDto league,
        string teamName,
        string userEmail,
        string userUid,
        string? userName = null)
    {
        // Rejects a null league as well as a null, zero or negative Id.
        if (league?.Id is null or <= 0)
        {
            snackbar.Add("Некорректная лига.", Severity.Error);
            return false;
        }

        if (string.IsNullOrWhiteSpace(teamName))
        {
            snackbar.Add("Введите название команды.", Severity.Error);
            return false;
        }

        if (string.IsNullOrWhiteSpace(userEmail))
        {
            snackbar.Add("Ошибка: пользователь не авторизован.", Severity.Error);
            return false;
        }

        // The user name falls back to the email when it is blank.
        var payload = new FantasyTeamRegistrationPaymentPayloadDto
        {
            FantasyLeagueId = league.Id,
            TeamName = teamName,
            UserName = string.IsNullOrWhiteSpace(userName) ? userEmail : userName
        };

        return await stripeCheckoutPaymentFlow.TryStartAsync(new StripeCheckoutPaymentStartRequest
        {
            Kind = "league.team_registration",
            UserEmail = userEmail,
            UserUid = userUid,
            PayloadJson = JsonSerializationOptions.Serialize(payload)
        });
    }
}

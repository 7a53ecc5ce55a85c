/*
 * Starts a paid fantasy team registration. It checks the league, the team name and the email, and
 * on the first failed check shows an error snackbar and returns false. Otherwise it packs the
 * league id, team name and display name into a JSON payload and hands it to the generic payment
 * flow under a fixed payment kind.
 */
using CalnoLix.Models.DTOs.Fantasy;
using CalnoLix.Models.Serialization;
using MudBlazor;

namespace CalnoLix.WebUI.Services.Payments;

public class WayForPayFantasyTeamRegistrationPaymentFlow
{
    private readonly IWayForPayPaymentFlow wayForPayPaymentFlow;
    private readonly ISnackbar snackbar;

    public WayForPayFantasyTeamRegistrationPaymentFlow(
        IWayForPayPaymentFlow wayForPayPaymentFlow,
        ISnackbar snackbar)
    {
        this.wayForPayPaymentFlow = wayForPayPaymentFlow;
        this.snackbar = snackbar;
    }

    public async Task<bool> TryStartAsync(
        FantasyLeagueDto league,
        string teamName,
        string userEmail,
        string userUid,
        string? userName = null)
    {
        // A missing league and an id of zero or below are both rejected.
        if (league == null || league.Id <= 0)
        {
            this.snackbar.Add("Некорректная лига.", Severity.Error);
            return false;
        }

        if (string.IsNullOrWhiteSpace(teamName))
        {
            this.snackbar.Add("Введите название команды.", Severity.Error);
            return false;
        }

        // An empty email is reported as the user not being signed in.
        if (string.IsNullOrWhiteSpace(userEmail))
        {
            this.snackbar.Add("Ошибка: пользователь не авторизован.", Severity.Error);
            return false;
        }

        var payload = new FantasyTeamRegistrationPaymentPayloadDto
        {
            FantasyLeagueId = league.Id,
            TeamName = teamName,
            UserName = string.IsNullOrWhiteSpace(userName) ? userEmail : userName
        };

        // The generic flow's result is returned unchanged; true means the payment form was
        // submitted.
        return await this.wayForPayPaymentFlow.TryStartAsync(
            new WayForPayPaymentStartRequest
            {
                Kind = "league.team_registration",
                UserEmail = userEmail,
                UserUid = userUid,
                PayloadJson = JsonSerializationOptions.Serialize(payload)
            });
    }
}

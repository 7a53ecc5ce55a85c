/*
 * Runs the manual-transfer payment for a fantasy team registration. Both public entry points call
 * StartAsync, which checks the league, team name and email, serializes the registration payload
 * once, and opens PaymentDialogComponent with a local SubmitAsync callback. The dialog invokes
 * that callback with the chosen payment type. The callback posts a CreateManualPaymentCommand
 * through the injected handler and keeps the outcome in a captured flag, which StartAsync reads
 * after the dialog closes. Validation and save problems are reported through the snackbar.
 */
using System.Globalization;
using CalnoLix.Models.Commands.Payments;
using CalnoLix.Models.DTOs.Fantasy;
using CalnoLix.Models.DTOs.PaidRequests;
using CalnoLix.Models.DTOs.Payments;
using CalnoLix.Models.Serialization;
using CalnoLix.WebUI.Components.PaidRequests;
using CalnoLix.WebUI.Services.Interfaces;
using MudBlazor;

namespace CalnoLix.WebUI.Services.Payments;

/// <summary>
/// Manual transfer (Revolut, PayPal, bank, USDT...): shows the payment details dialog for the
/// league fee and, when the user confirms the transfer, records it as a manual payment under the
/// kind "league.team_registration"; the team is created once an admin confirms the payment.
/// </summary>
public class ManualFantasyTeamRegistrationPaymentFlow(
    IDialogService dialogService,
    IBrowserCommandHandler<CreateManualPaymentCommand, CreateManualPaymentResultDto> createManualPaymentCommandHandler,
    ISnackbar snackbar)
{
    private const string PaymentKind = "league.team_registration";

    /// <summary>
    /// SVG path markup, passed to the dialog as TitleIcon.
    /// </summary>
    private const string TitleIcon = "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M20 4H4c-1.11 0-1.99.89-1.99 2L2 18c0 1.11.89 2 2 2h16c1.11 0 2-.89 2-2V6c0-1.11-.89-2-2-2zm0 14H4v-6h16v6zm0-10H4V6h16v2z\"/>";

    public Task<bool> TryStartAsync(FantasyLeagueDto league, string teamName, string userEmail, string userUid, string? userName = null)
        => StartAsync(league, teamName, userEmail, userUid, userName, visiblePaymentTypes: null);

    /// <summary>
    /// Same flow, but VisiblePaymentTypes is limited to USDT; TryStartAsync passes null instead.
    /// </summary>
    public Task<bool> TryStartUsdtOnlyAsync(FantasyLeagueDto league, string teamName, string userEmail, string userUid, string? userName = null)
        => StartAsync(league, teamName, userEmail, userUid, userName, visiblePaymentTypes: [PaymentType.Usdt]);

    /// <summary>
    /// True only when the user confirmed a transfer and the server recorded it; a cancelled dialog
    /// or a failed request gives false.
    /// </summary>
    private async Task<bool> StartAsync(
        FantasyLeagueDto league,
        string teamName,
        string userEmail,
        string userUid,
        string? userName,
        IReadOnlyCollection<PaymentType>? visiblePaymentTypes)
    {
        // This check runs before the Price read below, which would throw on a null league.
        if (league == null || league.Id <= 0)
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

        // A missing price counts as zero. So free leagues, and any price of 0 or less, end here
        // with an info message and false, the same result a caller gets for a failure.
        decimal price = league.Price ?? 0;
        if (price <= 0)
        {
            snackbar.Add("Для этой лиги оплата не требуется.", Severity.Info);
            return false;
        }

        // A blank or missing userName falls back to the email; for example, a userName of only
        // spaces stores the email as UserName.
        var payloadJson = JsonSerializationOptions.Serialize(new FantasyTeamRegistrationPaymentPayloadDto
        {
            FantasyLeagueId = league.Id,
            TeamName = teamName,
            UserName = string.IsNullOrWhiteSpace(userName) ? userEmail : userName
        });

        // Only SubmitAsync sets this flag. If the dialog calls it more than once, the last outcome
        // wins; if it never calls it, the flow returns false.
        bool recorded = false;
        async Task<bool> SubmitAsync(PaymentType paymentType)
        {
            recorded = await CreateManualPaymentAsync(new CreateManualPaymentCommand
            {
                Kind = PaymentKind,
                UserEmail = userEmail,
                UserUid = userUid,
                PayloadJson = payloadJson,
                PaymentType = paymentType,
                Amount = price
            });
            return recorded;
        }

        var title = "Взнос за участие в лиге";
        // Uses invariant culture with at most two decimals: 20 becomes "20 €" and 12.5 becomes
        // "12.5 €".
        var priceText = price.ToString("0.##", CultureInfo.InvariantCulture) + " €";
        var dialog = await dialogService.ShowAsync<PaymentDialogComponent>(
            title,
            new DialogParameters<PaymentDialogComponent>
            {
                { v => v.Title, title },
                { v => v.TitleShort, "Взнос" },
                { v => v.TitleIcon, TitleIcon },
                { v => v.TitleIconColor, Color.Info },
                { v => v.Description, $"Команда «{teamName}» в лиге «{league.Name}»." },
                { v => v.SubDescription, "Команда появится в лиге после подтверждения оплаты." },
                { v => v.PriceDescription, $"Взнос: {priceText}" },
                { v => v.PriceValue, (double)price },
                { v => v.OnSubmitAsync, SubmitAsync },
                { v => v.VisiblePaymentTypes, visiblePaymentTypes }
            });

        var result = await dialog.Result;
        // A dialog that closes without a successful submit also returns false, and this method
        // shows no snackbar in that case.
        if (result is null || result.Canceled || !recorded)
            return false;

        snackbar.Add("Оплата отправлена на проверку. Команда появится после подтверждения.", Severity.Success);
        return true;
    }

    /// <summary>
    /// Turns both an unsuccessful result and a thrown exception into false plus an error snackbar,
    /// so the dialog's callback never receives an exception from the handler.
    /// </summary>
    private async Task<bool> CreateManualPaymentAsync(CreateManualPaymentCommand command)
    {
        try
        {
            var result = await createManualPaymentCommandHandler.Handle(command);
            if (result?.Success == true)
                return true;

            // Shows the server's message when there is one; a null result or a blank message gets
            // the generic text.
            snackbar.Add(string.IsNullOrWhiteSpace(result?.Message) ? "Не удалось сохранить оплату." : result.Message, Severity.Error);
            return false;
        }
        catch (Exception ex)
        {
            snackbar.Add("Не удалось сохранить оплату: " + ex.Message, Severity.Error);
            return false;
        }
    }
}

/*
 * Loads the signed-in user's credit wallet when the page initializes and provides display helpers
 * for its ledger entries. The base initialization runs first because loading reads loggedIn and
 * userEmail. If loading fails, the empty default wallet stays and an error snackbar is shown.
 */
using CalnoLix.Models.DTOs.Quiz;
using CalnoLix.Models.Queries.Quiz;
using CalnoLix.WebUI.Components;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Pages;

[Route("/wallet")]
public partial class WalletPage : BaseViewPage
{
    [Inject]
    private IBrowserQueryHandler<GetUserCreditWalletQuery, UserCreditWalletDto> GetUserCreditWalletQueryHandler { get; set; } = null!;

    /// <summary>
    /// Starts as an empty wallet and stays that way when the user isn't signed in or the query
    /// throws.
    /// </summary>
    private UserCreditWalletDto wallet = new();
    private bool isLoading = true;

    protected override string PageTitle => "Кошелёк";

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        await LoadWalletAsync();
    }

    private async Task LoadWalletAsync()
    {
        // With no signed-in email there is nothing to query, but isLoading is still cleared so the
        // loading state ends.
        if (!loggedIn || string.IsNullOrWhiteSpace(userEmail))
        {
            isLoading = false;
            return;
        }

        isLoading = true;

        try
        {
            var loadedWallet = await GetUserCreditWalletQueryHandler.Handle(
                new GetUserCreditWalletQuery
                {
                    CurrentUserEmail = userEmail
                },
                false);

            // A null result becomes an empty wallet carrying the user's email rather than a null
            // field.
            wallet = loadedWallet ?? new UserCreditWalletDto
            {
                UserEmail = userEmail
            };
        }
        catch (Exception ex)
        {
            Snackbar.Add($"Не удалось загрузить кошелёк: {ex.Message}", MudBlazor.Severity.Error);
        }
        finally
        {
            isLoading = false;
        }
    }

    private string SelectEntryTitle(UserCreditLedgerDto entry)
    {
        if (!string.IsNullOrWhiteSpace(entry.LeagueName))
        {
            return entry.LeagueName;
        }

        return entry.SourceType == UserCreditSourceType.Quiz
            ? "Викторина"
            : "Активность";
    }

    private string FormatMarkerochek(int value)
    {
        var absolute = Math.Abs(value);
        var last = absolute % 10;
        var lastTwo = absolute % 100;

        // Russian noun plural rule: 11–14 take the genitive plural, so 12 gives "маркерочков", 21
        // gives "маркерочек", 23 gives "маркерочка", and -3 also gives "маркерочка" because the
        // absolute value is used.
        if (lastTwo >= 11 && lastTwo <= 14)
        {
            return "маркерочков";
        }

        return last switch
        {
            1 => "маркерочек",
            2 or 3 or 4 => "маркерочка",
            _ => "маркерочков"
        };
    }
}

/*
 * Shows a payment dialog that offers payment methods as tabs, turns a euro price into USD and UAH
 * figures, and reports which method the user says they paid with. Parameters decide which tabs
 * appear, and OnParametersSet keeps the selected tab index within the visible tabs. On
 * initialization the dialog loads icons, then fetches live exchange rates through a JS function
 * and falls back to fixed rates if that fails. Submit either closes the dialog at once or waits
 * for the caller's OnSubmitAsync to confirm, while isSubmitting blocks repeat clicks.
 */
using CalnoLix.Models.DTOs.PaidRequests;
using CalnoLix.Models.Serialization;
using CalnoLix.WebUI.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using MudBlazor;

namespace CalnoLix.WebUI.Components.PaidRequests;

public partial class PaymentDialogComponent
{
    /// <summary>
    /// Set while an OnSubmitAsync call is pending; Submit ignores clicks while it is true, and the
    /// button label switches to the checking text.
    /// </summary>
    private bool isSubmitting;

    [CascadingParameter]
    private IMudDialogInstance MudDialog { get; set; } = null!;

    [Parameter] public string Title { get; set; }
    [Parameter] public string TitleShort { get; set; }
    [Parameter] public string TitleIcon { get; set; }
    [Parameter] public Color TitleIconColor { get; set; }
    [Parameter] public string Description { get; set; }
    [Parameter] public string SubDescription { get; set; }
    [Parameter] public string PriceDescription { get; set; }
    [Parameter] public double PriceValue { get; set; } = 0.0;

    [Parameter] public Func<PaymentType, Task<bool>>? OnSubmitAsync { get; set; }
    /// <summary>
    /// Null or empty means every payment type is shown.
    /// </summary>
    [Parameter] public IReadOnlyCollection<PaymentType>? VisiblePaymentTypes { get; set; }

    [Inject] private IJSRuntime JSRuntime { get; set; } = null!;
    [Inject] private SvgIcons SvgIcons { get; set; } = null!;
    /// <summary>
    /// Lookup copy of VisiblePaymentTypes, rebuilt on each parameter set; null stands for no
    /// filter.
    /// </summary>
    private HashSet<PaymentType>? VisiblePaymentTypeSet { get; set; }

    private string RevolutIcon { get; set; }
    private string PayPalIcon { get; set; }
    private string UsdtIcon { get; set; }
    private string EurIcon { get; set; }
    private string UsdIcon { get; set; }
    private string UahIcon { get; set; }

    /// <summary>
    /// These rates are used when no API answers; ExchangeRateFallback writes the same values back.
    /// </summary>
    private double EurToUsdRate { get; set; } = 0.9;
    private double EurToUahRate { get; set; } = 42.0;

    private bool IsRateLoaded { get; set; } = false;

    private double UsdPriceValue { get; set; }
    private double UahPriceValue { get; set; }

    /// <summary>
    /// Order-independent signature of the visible types; ActivePanelIndex resets only when this
    /// changes.
    /// </summary>
    private string TabsKey { get; set; } = "all";
    private int ActivePanelIndex { get; set; }

    [Parameter] public bool ShowPrice { get; set; } = true;
    [Parameter] public bool ShowPaymentButtons { get; set; } = true;

    protected override void OnParametersSet()
    {
        base.OnParametersSet();

        var nextTabsKey = BuildTabsKey();
        // Keys are compared rather than collection references, so an equal set passed in a new
        // collection keeps the user's current tab.
        if (!string.Equals(TabsKey, nextTabsKey, StringComparison.Ordinal))
        {
            TabsKey = nextTabsKey;
            ActivePanelIndex = 0;
        }

        if (VisiblePaymentTypes is null || VisiblePaymentTypes.Count == 0)
        {
            VisiblePaymentTypeSet = null;
            return;
        }

        VisiblePaymentTypeSet = new HashSet<PaymentType>(VisiblePaymentTypes);

        var visibleTabCount = GetVisibleTabCount();
        if (visibleTabCount <= 0)
        {
            ActivePanelIndex = 0;
            return;
        }

        // The clamps below keep the index inside the visible tabs: with three tabs, an index of 5
        // becomes 2.
        if (ActivePanelIndex < 0)
        {
            ActivePanelIndex = 0;
        }

        if (ActivePanelIndex >= visibleTabCount)
        {
            ActivePanelIndex = visibleTabCount - 1;
        }
    }

    protected override async Task OnInitializedAsync()
    {
        // These rough figures show until GetExchangeRateAsync replaces them.
        UsdPriceValue = PriceValue * 1.1;
        UahPriceValue = PriceValue * 45;

        await base.OnInitializedAsync();

        RevolutIcon = await SvgIcons.GetIcon(MafiaIcon.Revolut);
        PayPalIcon = await SvgIcons.GetIcon(MafiaIcon.PayPal, MafiaColor.Cyan, MafiaColor.Cyan);
        UsdtIcon = await SvgIcons.GetIcon(MafiaIcon.Usdt, MafiaColor.Green, MafiaColor.Green);
        EurIcon = await SvgIcons.GetIcon(MafiaIcon.Eur, MafiaColor.Turquoise, MafiaColor.Turquoise);
        UsdIcon = await SvgIcons.GetIcon(MafiaIcon.Usd, MafiaColor.Green, MafiaColor.Green);
        UahIcon = await SvgIcons.GetIcon(MafiaIcon.UkraineFlag);

        await GetExchangeRateAsync();
    }

    private async Task GetExchangeRateAsync()
    {
        try
        {
            // The URLs are tried in order; the first response with a Rates map wins, and later
            // URLs are skipped.
            var apiUrls = new[]
            {
                "https://api.exchangerate-api.com/v4/latest/EUR",
                "https://open.er-api.com/v6/latest/EUR"
            };

            foreach (var apiUrl in apiUrls)
            {
                try
                {
                    // fetchJson must exist as a JS function on the page; a thrown call or bad JSON
                    // lands in the inner catch, and the next URL is tried.
                    var response = await JSRuntime.InvokeAsync<string>("fetchJson", apiUrl);
                    var rateData = response.Deserialize<ExchangeRateApiResponse>();

                    if (rateData?.Rates != null)
                    {
                        // If a currency is missing from the map, its price keeps the rough value
                        // set in OnInitializedAsync.
                        if (rateData.Rates.ContainsKey("USD"))
                        {
                            EurToUsdRate = 1 / rateData.Rates["USD"];
                            // Rounds to tenths: a price of 10 at rate 1.08 gives 108 tenths, so
                            // 10.8.
                            UsdPriceValue = Math.Round(PriceValue * rateData.Rates["USD"] / 0.1) * 0.1;
                        }

                        if (rateData.Rates.ContainsKey("UAH"))
                        {
                            EurToUahRate = 1 / rateData.Rates["UAH"];
                            // Rounds to tens: a price of 10 at rate 44.7 gives 44.7 tens, rounded
                            // to 45, so 450.
                            UahPriceValue = Math.Round(PriceValue * rateData.Rates["UAH"] / 10) * 10;
                        }

                        this.IsRateLoaded = true;
                        await InvokeAsync(StateHasChanged);

                        return;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine($"Exchange rate API failed ({apiUrl}): {ex.Message}");
                }
            }

            // Reached when both URLs threw or returned no Rates.
            ExchangeRateFallback();
        }
        catch (Exception)
        {
            ExchangeRateFallback();
        }
        finally
        {
            // Runs after the early return too, so the view re-renders with whichever prices were
            // set.
            StateHasChanged();
        }
    }

    private void ExchangeRateFallback()
    {
        EurToUsdRate = 0.9;
        EurToUahRate = 42.0;

        // With the fixed rates, a price of 10 gives 11.11, which rounds to 11.1 USD, and 420 UAH.
        UsdPriceValue = Math.Round(PriceValue / EurToUsdRate / 0.1) * 0.1;
        UahPriceValue = Math.Round(PriceValue * EurToUahRate / 10) * 10;

        this.IsRateLoaded = true;
    }

    private string BuildTabsKey()
    {
        if (VisiblePaymentTypes is null || VisiblePaymentTypes.Count == 0)
        {
            return "all";
        }

        // Sorting by numeric value makes the key independent of input order.
        var sorted = VisiblePaymentTypes.OrderBy(x => (int)x);
        return string.Join(",", sorted);
    }

    private string GetSubmitButtonText(string amountLabel)
    {
        return isSubmitting
               ? "Проверяем оплату..."
               : "Я заплатил " + amountLabel;
    }

    private bool IsPaymentTypeVisible(PaymentType paymentType)
    {
        // No filter means every type counts as visible.
        return VisiblePaymentTypeSet is null || VisiblePaymentTypeSet.Contains(paymentType);
    }

    /// <summary>
    /// The tabs the markup draws, in its order.
    /// </summary>
    private int GetVisibleTabCount() =>
        new[] { PaymentType.Revolut, PaymentType.PayPal, PaymentType.Eur, PaymentType.Usdt, PaymentType.Usd, PaymentType.Uah }
            .Count(IsPaymentTypeVisible);

    private async Task Submit(PaymentType paymentType)
    {
        if (isSubmitting)
        {
            return;
        }

        // Without a callback, the dialog closes at once with the chosen type as its result.
        if (OnSubmitAsync is null)
        {
            MudDialog?.Close(DialogResult.Ok(paymentType));
            return;
        }

        isSubmitting = true;
        // Re-renders before awaiting so the button shows the checking label during the call.
        await InvokeAsync(StateHasChanged);

        try
        {
            var success = await OnSubmitAsync(paymentType);
            // When the callback returns false, the dialog stays open so the user can try again.
            if (success)
            {
                MudDialog?.Close(DialogResult.Ok(paymentType));
            }
        }
        finally
        {
            // Reset even when the callback throws, so a failed check does not leave submission
            // blocked.
            isSubmitting = false;
        }
    }

    private void Cancel() => MudDialog?.Cancel();

    /// <summary>
    /// Only the Rates map of the API response is read: currency codes mapped to units per one euro.
    /// </summary>
    private sealed class ExchangeRateApiResponse
    {
        public Dictionary<string, double> Rates { get; set; }
    }
}

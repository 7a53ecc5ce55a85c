/*
 * Shows a subscription renewal banner when the finish date lies within 5 days ahead of, or 45 days
 * behind, the current UTC time, unless the user has dismissed it. Dismissing stores an expiry
 * timestamp 24 hours ahead in browser local storage. OnInitializedAsync reads that timestamp once,
 * and ShouldShow stays false until the read finishes.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using MudBlazor;
using System.Globalization;

namespace CalnoLix.WebUI.Components.MainLayout
{
    public partial class SubscriptionRenewalBanner : ComponentBase
    {
        private const int RenewalHintDaysThreshold = 5;
        private const int ExpiredRenewalHintDaysThreshold = 45;
        private const int RenewalHintCooldownHours = 24;
        private const string SupportRenewalUrl = "https://renewal-support.example/#support";
        private const string DismissedUntilStorageKey = "subscriptionRenewalBannerDismissedUntil";

        private bool isInitialized;
        private bool isDismissed;

        [Parameter]
        public DateTime? SubscriptionFinishDate { get; set; }

        [Inject]
        private ILocalStorageService localStorage { get; set; } = null!;

        protected override async Task OnInitializedAsync()
        {
            var storedValue = await localStorage.GetItemAsync<string>(DismissedUntilStorageKey);
            // The value is written in round-trip "o" format, and RoundtripKind keeps its UTC kind
            // for the comparison with UtcNow; a missing, unparseable or past value leaves the
            // banner enabled.
            isDismissed = !string.IsNullOrWhiteSpace(storedValue) && DateTime.TryParse(storedValue, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var dismissedUntil) && dismissedUntil > DateTime.UtcNow;
            isInitialized = true;
            await base.OnInitializedAsync();
        }

        private bool IsSubscriptionExpired =>
            SubscriptionFinishDate.HasValue && SubscriptionFinishDate.Value < DateTime.UtcNow;

        private bool ShouldShow
        {
            get
            {
                if (!isInitialized || isDismissed || !SubscriptionFinishDate.HasValue)
                {
                    return false;
                }

                var now = DateTime.UtcNow;
                var finishDate = SubscriptionFinishDate.Value;

                // Both bounds are strict: a finish date 3 days ahead shows the banner, while one
                // exactly now or 10 days ahead does not.
                if (finishDate > now && finishDate < now.AddDays(RenewalHintDaysThreshold))
                {
                    return true;
                }

                if (finishDate < now && finishDate > now.AddDays(-ExpiredRenewalHintDaysThreshold))
                {
                    return true;
                }

                return false;
            }
        }

        private string SubscriptionFinishCaption => SubscriptionFinishDate?.ToString("dd.MM.yyyy") ?? string.Empty;

        private async Task CloseBannerAsync()
        {
            // The flag is set before the storage write so the banner hides at once; storage is
            // only read again when a new component instance initializes.
            isDismissed = true;
            await localStorage.SetItemAsync(DismissedUntilStorageKey, DateTime.UtcNow.AddHours(RenewalHintCooldownHours).ToString("o"));
        }
    }
}

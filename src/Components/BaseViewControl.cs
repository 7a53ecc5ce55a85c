/*
 * Base Blazor component that gives derived views injected services and a shared signed-in user,
 * held both in a field and in browser local storage. The direct CurrentUser parameter and the
 * CascadingCurrentUser cascading parameter write one backing field, so whichever is assigned last
 * wins. InvalidateCurrentUser reconciles that user with the uid and email storage keys. When they
 * disagree it fetches the user from the server and mirrors uid and email into the injected
 * HttpClient's default headers. Impersonation helpers save the admin under a separate key before
 * persisting another user, and can switch back later. Dialog helpers assemble MudBlazor parameters
 * for the payment, Stripe, subscription and theme dialogs.
 */
using Blazored.LocalStorage;
using CalnoLix.Models;
using CalnoLix.Models.DTOs.User;
using CalnoLix.Models.Queries;
using CalnoLix.WebUI.Components.Common;
using CalnoLix.WebUI.Components.PaidRequests;
using CalnoLix.WebUI.Services;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.JSInterop;
using MudBlazor;
using System.Net.Http.Json;

namespace CalnoLix.WebUI.Components
{
    public class BaseViewControl : ComponentBase
    {
        /// <summary>
        /// Single backing field behind both the direct and the cascading user parameter.
        /// </summary>
        private UserDto? currentUser;
        /// <summary>
        /// Local storage key holding the admin's own UserDto while impersonating;
        /// RestoreAdminImpersonationAsync reads it back and ClearAdminImpersonationStateAsync
        /// removes it.
        /// </summary>
        private const string OriginalAdminUserStorageKey = "originalAdminUser";

        [Inject]
        private IBrowserQueryHandler<SupportUsOpenQuery, int> SupportUsOpenQueryHandler { get; set; } = null!;

        [Inject]
        private ViewportService viewportService { get; set; } = null!;

        [Inject]
        private IJSRuntime jsRuntime { get; set; } = null!;

        /// <summary>
        /// Auth headers set by RegisterHttpHeaders go on this client's DefaultRequestHeaders, so
        /// requests sent through it carry them.
        /// </summary>
        public HttpClient HttpClient => httpClient;

        [Inject]
        IDialogService dialogService { get; set; } = null!;

        protected IDialogService DialogService => dialogService;

        [Inject]
        ILocalStorageService localStorage { get; set; } = null!;

        protected ILocalStorageService LocalStorage => localStorage;

        [Inject]
        ISnackbar snackbar { get; set; } = null!;

        protected ISnackbar Snackbar => snackbar;

        [Inject]
        NavigationManager navManager { get; set; } = null!;

        protected NavigationManager NavManager => navManager;

        protected IJSRuntime JsRuntime => jsRuntime;

        protected ViewportService ViewportService => viewportService;

        [Inject]
        HttpClient httpClient { get; set; } = null!;

        [Parameter]
        public UserDto? CurrentUser
        {
            get => currentUser;
            set => currentUser = value;
        }

        /// <summary>
        /// Shares currentUser with CurrentUser, so a cascaded value and an explicit parameter
        /// overwrite each other in whatever order Blazor assigns them.
        /// </summary>
        [CascadingParameter(Name = "CascadingCurrentUser")]
        public UserDto? CascadingCurrentUser
        {
            get => currentUser;
            set => currentUser = value;
        }

        protected Breakpoint CurrentBreakpoint => viewportService.CurrentBreakpoint;

        protected override async Task OnInitializedAsync()
        {
            await viewportService.InitializeAsync();
            await base.OnInitializedAsync();
        }

        /// <summary>
        /// True for the Admin or PremiumAccess role; a null user yields false because both
        /// null-conditional comparisons fail.
        /// </summary>
        protected bool CheckSubscribed()
        {
            return (CurrentUser?.Role == UserRoles.Admin) || (CurrentUser?.Role == UserRoles.PremiumAccess);
        }

        /// <summary>
        /// Unlike CheckSubscribed, admins get false here; only the PremiumAccess role counts.
        /// </summary>
        protected bool HasPremiumAccess()
        {
            return CurrentUser?.Role == UserRoles.PremiumAccess;
        }

        /// <summary>
        /// Throws before touching storage unless the current user is an admin with non-blank email
        /// and uid and the target also has non-blank email and uid.
        /// </summary>
        protected async Task StartAdminImpersonationAsync(UserDto impersonatedUser)
        {
            if (CurrentUser is null || CurrentUser.Role != UserRoles.Admin || string.IsNullOrWhiteSpace(CurrentUser.Email) || string.IsNullOrWhiteSpace(CurrentUser.Uid))
                throw new InvalidOperationException("Admin session is required to start impersonation.");

            if (string.IsNullOrWhiteSpace(impersonatedUser.Email) || string.IsNullOrWhiteSpace(impersonatedUser.Uid))
                throw new InvalidOperationException("The impersonated user was not resolved.");

            // The admin is saved first so the original identity can still be recovered after
            // PersistCurrentUserAsync overwrites currentUser, uid and email.
            await localStorage.SetItemAsync(OriginalAdminUserStorageKey, CurrentUser);
            await PersistCurrentUserAsync(impersonatedUser);
        }

        protected async Task<UserDto?> GetStoredOriginalAdminUserAsync()
            => await localStorage.GetItemAsync<UserDto>(OriginalAdminUserStorageKey);

        /// <summary>
        /// Returns false and clears the key when no usable admin record is stored. Otherwise it
        /// switches the field, storage and headers back to the admin, then removes the key.
        /// </summary>
        protected async Task<bool> RestoreAdminImpersonationAsync()
        {
            var storedAdminUser = await GetStoredOriginalAdminUserAsync();

            if (storedAdminUser is null || string.IsNullOrWhiteSpace(storedAdminUser.Email) || string.IsNullOrWhiteSpace(storedAdminUser.Uid))
            {
                await ClearAdminImpersonationStateAsync();
                return false;
            }

            await PersistCurrentUserAsync(storedAdminUser);
            await ClearAdminImpersonationStateAsync();
            return true;
        }

        protected async Task ClearAdminImpersonationStateAsync()
            => await localStorage.RemoveItemAsync(OriginalAdminUserStorageKey);

        /// <summary>
        /// Static, so one lock is shared by all instances of this class and its subclasses.
        /// </summary>
        private static readonly SemaphoreSlim CurrentUserSetLock = new(1, 1);
        /// <summary>
        /// Reconciles CurrentUser with stored uid and email. Suppose storage holds uid "a" and
        /// email "X@y". A cached user with uid "a" and email "x@y" matches, because the email
        /// comparison ignores case and the uid comparison is exact, and the method returns early. A
        /// cached user with uid "b" is discarded and reloaded from the server by uid.
        /// </summary>
        protected async Task InvalidateCurrentUser()
        {
            var uid = await localStorage.GetItemAsync<string>("uid");
            var email = await localStorage.GetItemAsync<string>("email");
            var hasStoredCredentials = !string.IsNullOrEmpty(uid) && !string.IsNullOrEmpty(email);

            // Headers come from storage at once, so the server lookup below already carries uid
            // and email even before CurrentUser is known.
            if (hasStoredCredentials)
            {
                RegisterHttpHeaders(uid!, email!);
            }

            // The NullUserDto.Instance sentinel, users with blank identifiers and the Wrong role
            // never count as matching.
            var currentUserMatchesStoredCredentials =
                CurrentUser is not null &&
                !ReferenceEquals(CurrentUser, NullUserDto.Instance) &&
                !string.IsNullOrEmpty(CurrentUser.Email) &&
                !string.IsNullOrEmpty(CurrentUser.Uid) &&
                CurrentUser.Role != UserRoles.Wrong &&
                string.Equals(CurrentUser.Uid, uid, StringComparison.Ordinal) &&
                string.Equals(CurrentUser.Email, email, StringComparison.OrdinalIgnoreCase);

            // A matching user returns here unless it is PremiumAccess with a finish date earlier
            // than the current UTC time; that case keeps CurrentUser and continues below without
            // being cleared.
            if (currentUserMatchesStoredCredentials &&
                (CurrentUser!.Role != UserRoles.PremiumAccess ||
                 !CurrentUser.SubscriptionFinishDate.HasValue ||
                 CurrentUser.SubscriptionFinishDate.Value >= DateTime.UtcNow))
            {
                RegisterHttpHeaders();
                return;
            }

            if (!currentUserMatchesStoredCredentials)
            {
                CurrentUser = null;
            }

            // Only one holder at a time performs the lookup and storage write below.
            await CurrentUserSetLock.WaitAsync();
            try
            {

                if (ReferenceEquals(CurrentUser, NullUserDto.Instance) || CurrentUser is null || string.IsNullOrEmpty(CurrentUser.Email) || string.IsNullOrEmpty(CurrentUser.Uid))
                {
                    // With no stored uid nothing is fetched, and CurrentUser stays null.
                    if (!string.IsNullOrEmpty(uid))
                    {
                        var currentUser = await CommonMafiaExtensions.GetUserByUid(httpClient, uid, email!);

                        if (currentUser != null)
                        {
                            // A response with both identifiers empty is replaced by a Wrong-role
                            // user built from the stored values, which the match test rejects on
                            // the next call. The error snackbar shows only when email is also
                            // missing from storage.
                            if (string.IsNullOrEmpty(currentUser.Email) && string.IsNullOrEmpty(currentUser.Uid))
                            {
                                if (string.IsNullOrEmpty(email))
                                {
                                    Snackbar.Add("Не удалось получить информацию о пользователе.", Severity.Error);
                                }

                                currentUser = new UserDto(uid!, email ?? string.Empty, UserRoles.Wrong, null, null, null);
                            }

                            CurrentUser = currentUser;
                            // Caching the resolved user lets BaseViewPage seed CurrentUser from
                            // storage on the next load.
                            await localStorage.SetItemAsync<UserDto>("currentUser", CurrentUser);
                        }
                    }
                }

                // Headers are rewritten when a user exists, or cleared when storage lacks a full
                // uid and email pair. With stored credentials but no user, the headers set from
                // storage earlier stay in place.
                if (CurrentUser is not null || !hasStoredCredentials)
                {
                    RegisterHttpHeaders();
                }
            }
            finally
            {
                CurrentUserSetLock.Release();
            }
        }

        /// <summary>
        /// With no user, both auth headers are removed rather than left stale.
        /// </summary>
        protected void RegisterHttpHeaders()
        {
            if (CurrentUser is null)
            {
                RemoveHttpHeaders();
                return;
            }

            RegisterHttpHeaders(CurrentUser!.Uid, CurrentUser.Email);
        }

        /// <summary>
        /// Existing values are removed first because DefaultRequestHeaders.Add appends to a header
        /// that is already present.
        /// </summary>
        protected void RegisterHttpHeaders(string uid, string email)
        {
            RemoveHttpHeaders();
            HttpClient.DefaultRequestHeaders.Add("uid", uid);
            HttpClient.DefaultRequestHeaders.Add("email", email);
        }

        private void RemoveHttpHeaders()
        {
            if (HttpClient.DefaultRequestHeaders.Contains("uid"))
            {
                HttpClient.DefaultRequestHeaders.Remove("uid");
            }

            if (HttpClient.DefaultRequestHeaders.Contains("email"))
            {
                HttpClient.DefaultRequestHeaders.Remove("email");
            }
        }

        /// <summary>
        /// Skips waiting entirely when storage holds neither uid nor email.
        /// </summary>
        protected async Task WaitForAuthHeadersAsync()
        {
            // Ждём установки заголовков с таймаутом (максимум 5 секунд)
            if (!await HasStoredCredentialsAsync())
            {
                return;
            }

            // Ends without error if the headers never appear, so a caller cannot tell a timeout
            // from success.
            int retries = 50;
            while (retries-- > 0 && (!HttpClient.DefaultRequestHeaders.Contains("uid") || !HttpClient.DefaultRequestHeaders.Contains("email")))
            {
                await Task.Delay(100);
            }
        }

        /// <summary>
        /// True when either key is non-empty, unlike InvalidateCurrentUser, which needs both.
        /// </summary>
        private async Task<bool> HasStoredCredentialsAsync()
        {
            var uid = await localStorage.GetItemAsync<string>("uid");
            if (!string.IsNullOrEmpty(uid))
            {
                return true;
            }

            var email = await localStorage.GetItemAsync<string>("email");
            return !string.IsNullOrEmpty(email);
        }

        /// <summary>
        /// Writes the user to every place InvalidateCurrentUser and BaseViewPage read it from: the
        /// field, the currentUser, email and uid keys, and the admin flag. It then rebuilds headers
        /// from the new user.
        /// </summary>
        private async Task PersistCurrentUserAsync(UserDto user)
        {
            CurrentUser = user;
            await localStorage.SetItemAsync("currentUser", user);
            await localStorage.SetItemAsync("email", user.Email);
            await localStorage.SetItemAsync("uid", user.Uid);

            if (user.Role == UserRoles.Admin)
            {
                await localStorage.SetItemAsync("admin", true);
            }
            else
            {
                await localStorage.RemoveItemAsync("admin");
            }

            RegisterHttpHeaders();
        }

        /// <summary>
        /// Price display and payment buttons appear only when priceValue is given; the dialog
        /// result is awaited after the open event has been reported.
        /// </summary>
        protected async Task<DialogResult?> OpenDonateDialog(
            double? priceValue = null,
            string? priceDescription = null,
            string title = "Поддержать проект",
            string description = "Спасибо за вашу поддержку! Выберите удобный способ перевода.",
            string subDescription = "Выполните оплату самостоятельно, после чего нажмите Я ЗАПЛАТИЛ внизу окна.",
            Func<CalnoLix.Models.DTOs.PaidRequests.PaymentType, Task<bool>>? onSubmitAsync = null)
        {
            var parameters = new DialogParameters
            {
                { "Title", title },
                { "TitleShort", title },
                { "TitleIcon", "<path d=\"M0 0h24v24H0z\" fill=\"none\"/><path d=\"M12 21.35l-1.45-1.32C5.4 15.36 2 12.28 2 8.5 2 5.42 4.42 3 7.5 3c1.74 0 3.41.81 4.5 2.09C13.09 3.81 14.76 3 16.5 3 19.58 3 22 5.42 22 8.5c0 3.78-3.4 6.86-8.55 11.54L12 21.35z\"/>" },
                { "TitleIconColor", Color.Error },
                { "Description", description },
                { "SubDescription", subDescription },
                { "PriceValue", priceValue },
                { "PriceDescription", priceDescription },
                { "ShowPrice", priceValue.HasValue },
                { "ShowPaymentButtons", priceValue.HasValue },
                { "OnSubmitAsync", onSubmitAsync }
            };

            var options = new DialogOptions
            {
                MaxWidth = MaxWidth.ExtraSmall,
                FullWidth = false
            };

            var dialog = await DialogService.ShowAsync<PaymentDialogComponent>("Поддержать проект", parameters, options);

            // Reporting the open through the query handler is best-effort; any exception is
            // discarded so the dialog result is still returned.
            try
            {
                await SupportUsOpenQueryHandler.Handle(new SupportUsOpenQuery());
            }
            catch (Exception)
            {
            }

            return await dialog.Result;
        }

        /// <summary>
        /// Builds Stripe redirect URLs around the page to return to.
        /// </summary>
        protected async Task<DialogResult?> OpenStripeCheckoutDialog(
            string kind,
            string userEmail,
            string? userUid = null,
            string? payloadJson = null,
            int? amountCents = null,
            string? currency = null,
            string? paymentTitle = null,
            string? dialogTitle = "Оплата",
            string? description = null,
            string? returnUrl = null,
            string? cancelUrl = null)
        {
            var resolvedReturnUrl = returnUrl;

            if (string.IsNullOrWhiteSpace(resolvedReturnUrl))
            {
                resolvedReturnUrl = NavManager.ToAbsoluteUri(NavManager.Uri).GetLeftPart(UriPartial.Path);
            }

            var successUrl =
                NavManager.BaseUri.TrimEnd('/') + "/payments/stripe/return?returnUrl=" +
                Uri.EscapeDataString(resolvedReturnUrl!) +
                "&session_id={CHECKOUT_SESSION_ID}";

            var resolvedCancelUrl = string.IsNullOrWhiteSpace(cancelUrl)
                ? QueryHelpers.AddQueryString(resolvedReturnUrl!, "payment", "cancel")
                : cancelUrl;

            var parameters = new DialogParameters
            {
                { "DialogTitle", dialogTitle },
                { "Description", description },
                { "Kind", kind },
                { "UserEmail", userEmail },
                { "UserUid", userUid },
                { "PayloadJson", payloadJson },
                { "AmountCents", amountCents },
                { "Currency", currency },
                { "PaymentTitle", paymentTitle },
                { "SuccessUrl", successUrl },
                { "CancelUrl", resolvedCancelUrl }
            };

            var options = new DialogOptions
            {
                MaxWidth = MaxWidth.Small,
                FullWidth = true,
                CloseOnEscapeKey = true
            };

            var dialog = await DialogService.ShowAsync<StripePaymentDialogComponent>(dialogTitle, parameters, options);
            return await dialog.Result;
        }

        /// <summary>
        /// Does not await the dialog's result, so it returns once the dialog is shown and the open
        /// event has been reported.
        /// </summary>
        protected async Task OpenSubscribeDialog()
        {
            var parameters = new DialogParameters
            {
                { "CurrentUser", CurrentUser }
            };
            await DialogService.ShowAsync<SubscriptionInfoDialog>(null, parameters);

            try
            {
                await SupportUsOpenQueryHandler.Handle(new SupportUsOpenQuery());
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// FocusTelegramBotNameField is passed as true only when the argument is explicitly true;
        /// null counts as false.
        /// </summary>
        protected async Task<DialogResult?> OpenThemeDialog(
            bool? focusTelegramBotNameField = null,
            string? targetUserEmail = null,
            CalnoLix.Models.DTOs.MafiaPlayerInfoDto? initialSelectedPlayer = null,
            string? dialogTitle = null)
        {
            var parameters = new DialogParameters
            {
                { "CurrentUser", CurrentUser },
                { "FocusTelegramBotNameField", focusTelegramBotNameField == true },
                { "TargetUserEmail", targetUserEmail },
                { "InitialSelectedPlayer", initialSelectedPlayer },
                { "DialogTitle", dialogTitle }
            };

            var dialog = await DialogService.ShowAsync<CustomizeCurrentUserThemeDialog>(null, parameters);
            return await dialog.Result;
        }

        /// <summary>
        /// Task.Yield makes the method complete asynchronously before it reads NavManager.Uri.
        /// </summary>
        protected async Task<string?> GetCurrentUriForTracing()
        {
            await Task.Yield();
            return NavManager.Uri;
        }
    }
}

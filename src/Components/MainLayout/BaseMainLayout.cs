/*
 * Base layout for the app shell. On initialisation it restores the session from browser local
 * storage and refreshes the current user. It then records the admin flag, loads premium
 * customisation for subscribers and the account-link status, and decides whether to show the
 * support panel and the login overlay. Sign-in handlers call the JavaScript auth runtime, send the
 * returned token to a command handler and pass the resulting user to the provider-linking service,
 * while sign-out and the dev sign-ins rewrite local storage and reload the page. Several CSS-class
 * and href properties are recomputed on each render from subscription state and the fantasy-league
 * URL parameter.
 */
using CalnoLix.Models.Commands;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.User;
using CalnoLix.Models.Queries;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;
using Blazored.LocalStorage;
using CalnoLix.Models.DTOs.PaidRequests;

using Microsoft.Extensions.Configuration;
using CalnoLix.Models.QueryResults;
using CalnoLix.WebUI.Services;
using CalnoLix.WebUI.Services.Interfaces;
using System.Text.Json;

namespace CalnoLix.WebUI.Components.MainLayout
{
    public class BaseMainLayout : BaseViewComponent
    {
        /// <summary>
        /// Set when no email is stored at startup or when a login prompt arrives while signed out;
        /// cleared by continuing as guest or by the dev sign-ins.
        /// </summary>
        protected bool LoginOverlayVisible;

        protected string commitHash = "59647da (2026-08-04 14:15:30 +0200)";
        protected bool _drawerOpen;

        [Inject] private IBrowserCommandHandler<GoogleSignInCommand, UserDto> GoogleSignInCommandHandler { get; set; }
        [Inject] private IBrowserCommandHandler<TelegramSignInCommand, UserDto> TelegramSignInCommandHandler { get; set; }
        [Inject] private IBrowserQueryHandler<GetPlayerInfoByIdQuery, MafiaPlayerInfoDto> PlayerInfoQueryHandler { get; set; }
        [Inject] private IBrowserQueryHandler<GetPlayerCustomizationQuery, List<GetPlayerCustomizationQueryResult>> GetPlayerCustomizationQueryHandler { get; set; }
        [Inject] private LoginPromptService LoginPromptService { get; set; }
        [Inject] private PageTitleService PageTitleService { get; set; }
        [Inject] ILocalStorageService localStorage { get; set; }
        [Inject] IClientScriptLoader ClientScriptLoader { get; set; }
        [Inject] IJSRuntime JS { get; set; }
        [Inject]
        protected IProviderLinkingService ProviderLinking { get; set; }

        /// <summary>
        /// Non-subscribers get the premium highlight classes, so an unsubscribed user renders "mr-2
        /// premium-button" and a subscriber just "mr-2".
        /// </summary>
        protected string SubscribeButtonClass => "mr-2" + (CheckSubscribed() ? "" : " premium-button");
        protected string SubscribeIconClass => "ml-sm-2 mr-sm-2" + (CheckSubscribed() ? "" : " premium-icon-solo");
        protected string CurrentUserChipClass => CheckSubscribed() ? "premium-button" : "";

        // Верхняя плашка поддержки проекта
        protected bool ShowSupportUsPanel;

        [Parameter] public RenderFragment Body { get; set; }

        /// <summary>
        /// URL фэнтези-лиги, на которую подписан текущий открытый игрок.
        /// Если <c>null</c> или пусто — кнопка фэнтези ведёт на общий список лиг.
        /// </summary>
        [Parameter] public string CurrentFantasyUrl { get; set; }

        /// <summary>
        /// Одноразовый хинт про фэнтези-иконку. Показываем только пользователям, у которых
        /// storage не содержит флаг закрытия.
        /// </summary>
        protected bool FantasyHintDismissed = true;

        /// <summary>
        /// Startup checks only whether this key holds a non-null value, so any stored bool, even
        /// false, counts as dismissed.
        /// </summary>
        private const string FantasyHintDismissedKey = "mafia_fantasy_hint_dismissed";

        /// <summary>
        /// Целевой URL кнопки фэнтези.
        /// </summary>
        protected string FantasyHref => GetValidFantasyHref();

        /// <summary>
        /// CSS класс большой кнопки. При наличии лиги игрока добавляется подсветка.
        /// </summary>
        protected string FantasyButtonClass => HasCurrentFantasyUrl()
            ? "mainmenu-newspaper mainmenu-btn-base mainmenu-btn-text fantasy-active-button"
            : "mainmenu-newspaper mainmenu-btn-base mainmenu-btn-text";

        /// <summary>
        /// CSS класс иконки в компактной мобильной панели.
        /// </summary>
        protected string FantasyIconButtonClass => HasCurrentFantasyUrl()
            ? "mainmenu-newspaper mainmenu-btn-base fantasy-active-icon"
            : "mainmenu-newspaper mainmenu-btn-base";

        /// <summary>
        /// CSS класс MudBlazor-иконки.
        /// </summary>
        protected string FantasyMobileIconClass => HasCurrentFantasyUrl()
            ? "fantasy-mainmenu-icon mainmenu-btn-base fantasy-active-icon"
            : "fantasy-mainmenu-icon mainmenu-btn-base";

        /// <summary>
        /// Handler for the page-title event; the title argument is ignored and only a re-render is
        /// requested.
        /// </summary>
        void Rerender(string obj)
        {
            StateHasChanged();
        }

        public string CurrentPageTitle => "Маркеры онлайн";

        public string CurrentPageDescription => string.Empty;

        public string User { get; set; }

        /// <summary>
        /// Shows the Telegram username only for accounts linked to Telegram but not Google with a
        /// non-blank username; otherwise falls back to the stored email in User, which can be null
        /// for guests.
        /// </summary>
        protected string AccountDisplayName
        {
            get
            {
                var username = AccountLinkStatus?.TelegramUsername;
                if (AccountLinkStatus is { IsTelegramLinked: true, IsGoogleLinked: false } && !string.IsNullOrWhiteSpace(username))
                    return username;

                return User;
            }
        }

        /// <summary>
        /// The base-relative path has no leading slash, hence the trimmed "reports/view"; the
        /// case-insensitive prefix test matches "Reports/View/5" and also any path that merely
        /// starts with those characters.
        /// </summary>
        protected bool IsReportViewerPage
        {
            get
            {
                var relativePath = NavManager?.ToBaseRelativePath(NavManager.Uri);
                var viewPath = "/reports/view".TrimStart('/');
                return !string.IsNullOrWhiteSpace(relativePath) &&
                       relativePath.StartsWith(viewPath, StringComparison.OrdinalIgnoreCase);
            }
        }

        protected MafiaPlayerInfoDto CurrentUserPlayerInfo { get; set; }

        protected GetAccountLinkStatusQueryResult AccountLinkStatus { get; set; }

        protected UserDto OriginalAdminUser { get; private set; }

        /// <summary>
        /// A stored original admin without a non-blank email is not treated as an active
        /// impersonation.
        /// </summary>
        protected bool IsAdminImpersonationActive => OriginalAdminUser != null && !string.IsNullOrWhiteSpace(OriginalAdminUser.Email);

        /// <summary>
        /// Hides the panel for one hour; the round-trip "o" string is parsed back at startup and
        /// compared with local time.
        /// </summary>
        protected async void CloseSupportUsPanel()
        {
            ShowSupportUsPanel = false;
            var nextShowTime = DateTime.Now.AddHours(1);
            await localStorage.SetItemAsync("hideSupportUsPanelUntil", nextShowTime.ToString("o"));
        }

        protected void DrawerToggle()
        {
            _drawerOpen = !_drawerOpen;
        }

        protected override async Task OnInitializedAsync()
        {
            // Session keys read here are the same ones the sign-in, sign-out and dev sign-in
            // methods write and remove.
            User = await localStorage.GetItemAsync<string>("email");
            CurrentUser = await localStorage.GetItemAsync<UserDto>("currentUser");
            OriginalAdminUser = await GetStoredOriginalAdminUserAsync();
            try
            {
                // Любое сохранённое значение означает, что хинт уже был закрыт в этом браузере.
                FantasyHintDismissed = await localStorage.GetItemAsync<bool?>(FantasyHintDismissedKey) != null;
            }
            catch
            {
                // Приватный режим без localStorage не имеет состояния для постоянного скрытия.
                FantasyHintDismissed = true;
            }

            await TryEnableLocalFantasyTeamDevAccessAsync();
            // The role check below runs after this refresh, so IsAdmin reflects whatever
            // CurrentUser holds once it completes.
            await InvalidateCurrentUser();
            // The admin flag is mirrored into storage as the "admin" key, written as true or
            // removed, so it never survives a non-admin session.
            IsAdmin = CurrentUser is { Role: UserRoles.admin };
            if (IsAdmin)
            {
                await localStorage.SetItemAsync("admin", true);
            }
            else
            {
                await localStorage.RemoveItemAsync("admin");
            }

            // Only subscribers get this lookup: the first customisation record supplies the player
            // id, and its premium variants are copied onto the loaded player info. With no record
            // or no player, CurrentUserPlayerInfo stays null.
            if (CheckSubscribed())
            {
                var customizations = await GetPlayerCustomizationQueryHandler.Handle(new GetPlayerCustomizationQuery()
                {
                    CurrentUserEmail = CurrentUser?.Email
                });
                var customization = customizations?.FirstOrDefault();
                if (customization != null)
                {
                    CurrentUserPlayerInfo = await PlayerInfoQueryHandler.Handle(new GetPlayerInfoByIdQuery()
                    {
                        PlayerId = customization.PlayerId
                    });

                    if (CurrentUserPlayerInfo != null)
                    {
                        CurrentUserPlayerInfo.PremiumAvatarBorderVariant = customization.AvatarBorderVariant;
                        CurrentUserPlayerInfo.PremiumBackgroundVariant = customization.PremiumBackgroundVariant;
                        CurrentUserPlayerInfo.PremiumRatingBarVariant = customization.RatingBarVariant;
                    }
                }
            }

            // Link status is fetched only when the current user has a non-blank email.
            if (!string.IsNullOrWhiteSpace(CurrentUser?.Email))
            {
                AccountLinkStatus = await ProviderLinking.LoadStatusAsync();
            }

            // Dispose removes exactly these two handlers.
            PageTitleService.OnPageTitleChanged += Rerender;
            LoginPromptService.OnLoginRequested += ShowLoginOverlay;

            var hideUntilString = await localStorage.GetItemAsync<string>("hideSupportUsPanelUntil");
            // Shown by default; hidden only when the stored time parses and is still in the
            // future, e.g. closed at 10:00 keeps it hidden until 11:00.
            ShowSupportUsPanel = true;

            if (!string.IsNullOrEmpty(hideUntilString))
            {
                if (DateTime.TryParse(hideUntilString, out var hideUntil) && hideUntil > DateTime.Now)
                {
                    ShowSupportUsPanel = false;
                }
            }

            // With no stored email the overlay opens and the auth script preload starts without
            // being awaited, so initialisation does not wait on it.
            if (string.IsNullOrEmpty(User))
            {
                LoginOverlayVisible = true;
                _ = WarmUpAuthRuntimeAsync();
            }

            await base.OnInitializedAsync();
        }

        private async Task TryEnableLocalFantasyTeamDevAccessAsync()
        {
        }

        /// <summary>
        /// Builds a fixed subscriber user with the free payment type and the given subscription
        /// window, then writes the same storage keys as a real sign-in, drops the admin flag and
        /// re-registers HTTP headers for the new identity.
        /// </summary>
        private async Task SetBriroviaUserAsync(DateTime? subscriptionStartDate, DateTime? subscriptionFinishDate)
        {
            var user = new UserDto(
                uid: "TEST_SUBSCRIBER_UID",
                email: "test.subscriber@mail.example",
                role: UserRoles.opp_player,
                subscriptionStartDate: subscriptionStartDate,
                subscriptionFinishDate: subscriptionFinishDate,
                subscriptionType: PaymentType.Free);

            await ClearAdminImpersonationStateAsync();

            User = user.Email;
            CurrentUser = user;

            await localStorage.SetItemAsync("currentUser", user);
            await localStorage.SetItemAsync("email", user.Email);
            await localStorage.SetItemAsync("uid", user.Uid);
            await localStorage.RemoveItemAsync("admin");
            RegisterHttpHeaders();
        }

        public void Dispose()
        {
            PageTitleService.OnPageTitleChanged -= Rerender;
            LoginPromptService.OnLoginRequested -= ShowLoginOverlay;
        }

        /// <summary>
        /// Ignored while signed in; InvokeAsync queues the re-render on the component's dispatcher,
        /// since the event is raised by the login prompt service.
        /// </summary>
        private void ShowLoginOverlay()
        {
            if (!string.IsNullOrEmpty(User))
                return;

            LoginOverlayVisible = true;
            _ = WarmUpAuthRuntimeAsync();
            InvokeAsync(StateHasChanged);
        }

        /// <summary>
        /// The loader runs first so that the AuthRuntime object exists before preloadAsync is
        /// called.
        /// </summary>
        private async Task WarmUpAuthRuntimeAsync()
        {
            try
            {
                await ClientScriptLoader.EnsureAuthRuntimeAsync();
                await JS.InvokeVoidAsync("AuthRuntime.preloadAsync");
            }
            catch
            {
                // Ignore preload failures; the auth action will retry if needed.
            }
        }

        /// <summary>
        /// The JavaScript call returns a result carrying a Google ID token; a missing token, or a
        /// user without both email and uid, ends the method silently. Persisting the session is
        /// handed to the provider-linking service.
        /// </summary>
        protected virtual async Task SignInGoogle(MouseEventArgs args)
        {
        await ClientScriptLoader.EnsureAuthRuntimeAsync();
        var signInResult = await JS.InvokeAsync<Services.ProviderSignInResult>("signInGoogle");
        if (signInResult == null || string.IsNullOrWhiteSpace(signInResult.IdToken))
            return;

        var command = new GoogleSignInCommand { IdToken = signInResult.IdToken };
            var user = await GoogleSignInCommandHandler.Handle(command);

            if (user == null || string.IsNullOrWhiteSpace(user.Email) || string.IsNullOrWhiteSpace(user.Uid))
            {
                return;
            }

            await ProviderLinking.PersistSessionAsync(user.Email, user.Uid, user);

        }

        protected virtual async Task SignInTelegram(MouseEventArgs args)
        {
        await ClientScriptLoader.EnsureAuthRuntimeAsync();
        // On mobile the flow switches to a redirect-based Telegram login instead of the in-page
        // widget, and nothing else runs here.
        if (await JS.InvokeAsync<bool>("BrowserRuntime.isMobile"))
        {
            await ProviderLinking.StartTelegramLoginRedirectAsync();
            return;
        }

        // On desktop the widget result is the token string itself, sent unchanged as the command's
        // IdToken.
        var signInResult = await JS.InvokeAsync<string>("signInTelegram");
        if (string.IsNullOrWhiteSpace(signInResult))
        {
            return;
        }

        var command = new TelegramSignInCommand { IdToken = signInResult };
            var user = await TelegramSignInCommandHandler.Handle(command);

            if (user == null || string.IsNullOrWhiteSpace(user.Email) || string.IsNullOrWhiteSpace(user.Uid))
            {
                return;
            }

            await ProviderLinking.PersistSessionAsync(user.Email, user.Uid, user);
        }

        /// <summary>
        /// Impersonation state is cleared first, then the provider sign-out runs and the four
        /// session keys are removed; the reload makes every component reinitialise with empty
        /// storage.
        /// </summary>
        protected async Task SignOutGoogle(MouseEventArgs args)
        {
            await ClearAdminImpersonationStateAsync();
            await ClientScriptLoader.EnsureAuthRuntimeAsync();
            await JS.InvokeAsync<string>("signOutGoogle");
            await localStorage.RemoveItemAsync("email");
            await localStorage.RemoveItemAsync("uid");
            await localStorage.RemoveItemAsync("admin");
            await localStorage.RemoveItemAsync("currentUser");
            await JS.InvokeVoidAsync("location.reload");
        }

        protected Task ContinueAsGuest()
        {
            LoginOverlayVisible = false;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Stores a fixed admin user and the admin flag, then force-reloads the current URL so
        /// startup reads the new session from storage.
        /// </summary>
        protected async Task SignInAsZennefen()
        {
            var fakeUser = new UserDto(
                uid: "DEV_ADMIN_UID",
                email: "dev.admin@mail.example",
                role: UserRoles.admin);

            await ClearAdminImpersonationStateAsync();

            await localStorage.SetItemAsync("currentUser", fakeUser);
            await localStorage.SetItemAsync("email", "dev.admin@mail.example");
            await localStorage.SetItemAsync("uid", "DEV_ADMIN_UID");
            await localStorage.SetItemAsync("admin", true);

            LoginOverlayVisible = false;
            NavManager.NavigateTo(NavManager.Uri, forceLoad: true);
        }

        protected async Task SignInAsBrirovia()
        {
            // Passes a fixed subscription start and finish parsed from ISO-8601 UTC strings.
            await SetBriroviaUserAsync(
                subscriptionStartDate: DateTime.Parse("2025-10-08T16:41:20.6846559Z"),
                subscriptionFinishDate: DateTime.Parse("2025-11-09T16:41:20.0760000Z"));

            LoginOverlayVisible = false;
            NavManager.NavigateTo(NavManager.Uri, forceLoad: true);
        }

        /// <summary>
        /// On failure a snackbar is shown and the page stays as is; on success the page reloads
        /// under the restored session.
        /// </summary>
        protected async Task RestoreOriginalAdminSessionAsync()
        {
            if (!await RestoreAdminImpersonationAsync())
            {
                Snackbar.Add("Не удалось восстановить исходную admin-сессию.", Severity.Error);
                return;
            }

            NavManager.NavigateTo(NavManager.Uri, forceLoad: true);
        }

        /// <summary>
        /// Проверяет, есть ли у текущего открытого игрока своя фэнтези-лига.
        /// </summary>
        protected bool HasCurrentFantasyUrl()
        {
            // Only app-relative paths starting with "/" count, so "/fantasy/league/7" highlights
            // the buttons, while "fantasy/x" or an absolute URL falls back to the leagues list.
            return !string.IsNullOrWhiteSpace(CurrentFantasyUrl) && CurrentFantasyUrl.StartsWith("/");
        }

        /// <summary>
        /// Возвращает адрес перехода для кнопки фэнтези.
        /// </summary>
        private string GetValidFantasyHref()
        {
            return HasCurrentFantasyUrl() ? CurrentFantasyUrl : "/fantasy-leagues-list";
        }

        /// <summary>
        /// Закрывает хинт навсегда для текущего браузера.
        /// </summary>
        protected async Task DismissFantasyHintAsync()
        {
            // Repeat calls do nothing. The flag is set before the storage write, so the hint
            // disappears even if saving it fails.
            if (FantasyHintDismissed)
            {
                return;
            }

            FantasyHintDismissed = true;
            try
            {
                await localStorage.SetItemAsync(FantasyHintDismissedKey, true);
            }
            catch
            {
                // Если localStorage недоступен, баннер исчезает только в текущем сеансе.
            }
        }
    }
}

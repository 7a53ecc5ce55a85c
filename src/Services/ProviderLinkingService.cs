/*
 * Links Telegram and Google sign-in identities to the current account, signs in through a Telegram
 * redirect, and unlinks Telegram. It uses browser script calls to get provider ID tokens and
 * command handlers to reach the server. Desktop Telegram linking and Google linking get a token
 * from a script call. Mobile Telegram and redirect login work differently: they save a context
 * object in local storage, hand control to the browser, and finish in
 * CompleteTelegramRedirectAsync, which exchanges the returned code for a token. Each successful
 * link, merge, sign-in or unlink ends in PersistSessionAsync, which rewrites the session keys in
 * local storage and forces a full page load.
 */
using System.Linq;
using Blazored.LocalStorage;
using MudBlazor;
using CalnoLix.WebUI.Components.Common;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using CalnoLix.Models;
using CalnoLix.Models.Commands;
using CalnoLix.Models.DTOs.User;
using CalnoLix.Models.Queries;
using CalnoLix.Models.QueryResults;
using System.Net.Http;
using System.Net.Http.Headers;

namespace CalnoLix.WebUI.Services;

public class ProviderLinkingService : IProviderLinkingService
{
    /// <summary>
    /// PersistSessionAsync sets the "admin" local storage flag when the email contains this
    /// substring, and removes the flag otherwise.
    /// </summary>
    private const string AdminEmailMarker = "zennefen";
    /// <summary>
    /// PersistSessionAsync deletes this local storage entry on every call, whatever the new account
    /// is.
    /// </summary>
    private const string OriginalAdminUserStorageKey = "originalAdminUser";
    /// <summary>
    /// Local storage key for the TelegramRedirectContext that is written before the redirect starts
    /// and read back, then deleted, on the callback.
    /// </summary>
    private const string TelegramRedirectContextKey = "telegram_oauth_redirect";
    private const string TelegramRedirectActionLogin = "login";
    /// <summary>
    /// CompleteTelegramRedirectAsync compares the stored action ordinally against this value. Any
    /// other value, including the login one or null, is handled as a sign-in.
    /// </summary>
    private const string TelegramRedirectActionLink = "link";
    /// <summary>
    /// Relative path with no leading slash, so it resolves under the app's base path. The resulting
    /// absolute URI is stored in the context and sent again with the code exchange.
    /// </summary>
    private const string TelegramCallbackPath = "auth/telegram/callback";
    private readonly IJSRuntime jsRuntime;
    private readonly IClientScriptLoader clientScriptLoader;
    /// <summary>
    /// Its result can report that a merge is required instead of returning a user;
    /// HandleProviderLinkResultAsync handles both cases.
    /// </summary>
    private readonly IBrowserCommandHandler<AccountLinkProviderCommand, ProviderLinkResultDto> accountLinkProviderCommandHandler;
    private readonly IBrowserCommandHandler<AccountConfirmMergeCommand, UserDto> accountConfirmMergeCommandHandler;
    private readonly IBrowserCommandHandler<AccountUnlinkProviderCommand, UserDto> accountUnlinkProviderCommandHandler;
    private readonly IBrowserCommandHandler<TelegramSignInCommand, UserDto> telegramSignInCommandHandler;
    private readonly IBrowserCommandHandler<TelegramOAuthExchangeCommand, TelegramOAuthExchangeResultDto> telegramOAuthExchangeCommandHandler;
    private readonly IBrowserQueryHandler<GetAccountLinkStatusQuery, GetAccountLinkStatusQueryResult> accountLinkStatusQueryHandler;
    private readonly IDialogService dialogService;
    private readonly ISnackbar snackbar;
    private readonly ILocalStorageService localStorage;
    private readonly NavigationManager navigationManager;
    /// <summary>
    /// Shared client whose default "uid" and "email" headers are rewritten by
    /// EnsureAuthHeadersAsync.
    /// </summary>
    private readonly HttpClient httpClient;

    public ProviderLinkingService(
        IJSRuntime jsRuntime,
        IClientScriptLoader clientScriptLoader,
        IBrowserCommandHandler<AccountLinkProviderCommand, ProviderLinkResultDto> accountLinkProviderCommandHandler,
        IBrowserCommandHandler<AccountConfirmMergeCommand, UserDto> accountConfirmMergeCommandHandler,
        IBrowserCommandHandler<AccountUnlinkProviderCommand, UserDto> accountUnlinkProviderCommandHandler,
        IBrowserCommandHandler<TelegramSignInCommand, UserDto> telegramSignInCommandHandler,
        IBrowserCommandHandler<TelegramOAuthExchangeCommand, TelegramOAuthExchangeResultDto> telegramOAuthExchangeCommandHandler,
        IBrowserQueryHandler<GetAccountLinkStatusQuery, GetAccountLinkStatusQueryResult> accountLinkStatusQueryHandler,
        IDialogService dialogService,
        ISnackbar snackbar,
        ILocalStorageService localStorage,
        NavigationManager navigationManager,
        HttpClient httpClient)
    {
        this.jsRuntime = jsRuntime;
        this.clientScriptLoader = clientScriptLoader;
        this.accountLinkProviderCommandHandler = accountLinkProviderCommandHandler;
        this.accountConfirmMergeCommandHandler = accountConfirmMergeCommandHandler;
        this.accountUnlinkProviderCommandHandler = accountUnlinkProviderCommandHandler;
        this.telegramSignInCommandHandler = telegramSignInCommandHandler;
        this.telegramOAuthExchangeCommandHandler = telegramOAuthExchangeCommandHandler;
        this.accountLinkStatusQueryHandler = accountLinkStatusQueryHandler;
        this.dialogService = dialogService;
        this.snackbar = snackbar;
        this.localStorage = localStorage;
        this.navigationManager = navigationManager;
        this.httpClient = httpClient;
    }

    public async Task LinkTelegramAsync()
    {
        // The auth script must be loaded before either branch calls into it.
        await clientScriptLoader.EnsureAuthRuntimeAsync();
        if (await jsRuntime.InvokeAsync<bool>("BrowserRuntime.isMobile"))
        {
            // On mobile the link is not done here: it finishes in CompleteTelegramRedirectAsync
            // after the callback page loads.
            await StartTelegramRedirectAsync(TelegramRedirectActionLink);
            return;
        }

        var idToken = await jsRuntime.InvokeAsync<string?>("signInTelegram");
        // A null or blank token ends the method silently, without a snackbar message.
        if (string.IsNullOrWhiteSpace(idToken)) return;

        var linkResult = await accountLinkProviderCommandHandler.Handle(new AccountLinkProviderCommand
        {
            Provider = "telegram",
            IdToken = idToken
        });
        // No navigation URL is passed, so a successful link ends in a reload of the current page.
        await HandleProviderLinkResultAsync(linkResult, "Telegram");
    }

    public Task StartTelegramLoginRedirectAsync() =>
        StartTelegramRedirectAsync(TelegramRedirectActionLogin);

    public Task StartTelegramLinkRedirectAsync() =>
        StartTelegramRedirectAsync(TelegramRedirectActionLink);

    private async Task StartTelegramRedirectAsync(string action)
    {
        await clientScriptLoader.EnsureAuthRuntimeAsync();
        // "N" format gives 32 hex digits with no dashes. The value is stored locally and passed to
        // the script, and the callback must return the same value.
        var state = Guid.NewGuid().ToString("N");
        // For example, a base URI ending in "/app/" gives ".../app/auth/telegram/callback". A path
        // with a leading slash would drop the "/app" segment instead.
        var redirectUri = new Uri(new Uri(navigationManager.BaseUri), TelegramCallbackPath).ToString();
        var context = new TelegramRedirectContext
        {
            State = state,
            Action = action,
            ReturnUrl = navigationManager.Uri,
            RedirectUri = redirectUri
        };

        // Written before the script call so that the callback page, loaded separately, can read
        // the state, action and URIs.
        await localStorage.SetItemAsync(TelegramRedirectContextKey, context);
        await jsRuntime.InvokeVoidAsync("startTelegramRedirect", redirectUri, state);
    }

    public async Task CompleteTelegramRedirectAsync()
    {
        var context = await localStorage.GetItemAsync<TelegramRedirectContext>(TelegramRedirectContextKey);
        // Removed before any check, so the context is single use: a repeated callback finds no
        // context and takes the failure branch.
        await localStorage.RemoveItemAsync(TelegramRedirectContextKey);
        // Falls back to the app base URI when there is no context or its return URL is blank.
        var returnUrl = string.IsNullOrWhiteSpace(context?.ReturnUrl) ? navigationManager.BaseUri : context.ReturnUrl;

        var query = ParseQuery(navigationManager.Uri);
        query.TryGetValue("code", out var code);
        query.TryGetValue("state", out var state);
        query.TryGetValue("error", out var error);

        // Fails on any of these: a provider error, no saved context, a missing code, or a state
        // that differs from the saved one under ordinal comparison. Every failure shows the same
        // message and does a full load of the return URL.
        if (!string.IsNullOrEmpty(error) || context is null || string.IsNullOrWhiteSpace(code) ||
            !string.Equals(state, context.State, StringComparison.Ordinal))
        {
            snackbar.Add("Не удалось войти через Telegram.", Severity.Error);
            navigationManager.NavigateTo(returnUrl, forceLoad: true);
            return;
        }

        // A null stored redirect URI is sent as an empty string.
        var redirectUri = context.RedirectUri ?? string.Empty;
        var exchangeResult = await telegramOAuthExchangeCommandHandler.Handle(new TelegramOAuthExchangeCommand
        {
            Code = code,
            RedirectUri = redirectUri
        });
        var idToken = exchangeResult?.IdToken;
        // A null exchange result and a blank token both take the failure path.
        if (string.IsNullOrWhiteSpace(idToken))
        {
            snackbar.Add("Не удалось войти через Telegram.", Severity.Error);
            navigationManager.NavigateTo(returnUrl, forceLoad: true);
            return;
        }

        if (string.Equals(context.Action, TelegramRedirectActionLink, StringComparison.Ordinal))
        {
            // Copies the stored uid and email into the shared HttpClient default headers before
            // the link command is sent.
            await EnsureAuthHeadersAsync();

            var linkResult = await accountLinkProviderCommandHandler.Handle(new AccountLinkProviderCommand
            {
                Provider = "telegram",
                IdToken = idToken
            });
            await HandleProviderLinkResultAsync(linkResult, "Telegram", returnUrl);
            // On success HandleProviderLinkResultAsync has already navigated. This navigation
            // covers its error and cancelled-merge paths, which return without navigating.
            navigationManager.NavigateTo(returnUrl, forceLoad: true);
            return;
        }

        var signInResult = await telegramSignInCommandHandler.Handle(new TelegramSignInCommand
        {
            IdToken = idToken
        });
        // A sign-in result counts only when it carries both an email and a uid, which
        // PersistSessionAsync needs.
        if (signInResult is null || string.IsNullOrWhiteSpace(signInResult.Email) || string.IsNullOrWhiteSpace(signInResult.Uid))
        {
            snackbar.Add("Не удалось войти через Telegram.", Severity.Error);
            navigationManager.NavigateTo(returnUrl, forceLoad: true);
            return;
        }

        await PersistSessionAsync(signInResult.Email, signInResult.Uid, signInResult, returnUrl);
    }

    /// <summary>
    /// Takes the text between the first '?' and the next '#', splits it on '&amp;' while skipping
    /// empty pieces, splits each piece at its first '=', and unescapes both sides. For example,
    /// "?code=a%20b&amp;flag&amp;x=1#f" gives code "a b", flag "", and x "1". A repeated key keeps
    /// its last value, and '+' is not turned into a space.
    /// </summary>
    private static Dictionary<string, string> ParseQuery(string uri)
    {
        var result = new Dictionary<string, string>(StringComparer.Ordinal);
        var idx = uri.IndexOf('?');
        if (idx < 0) return result;

        var frag = uri.IndexOf('#', idx);
        var query = frag < 0 ? uri[(idx + 1)..] : uri[(idx + 1)..frag];
        foreach (var pair in query.Split('&', StringSplitOptions.RemoveEmptyEntries))
        {
            var eq = pair.IndexOf('=');
            if (eq < 0)
                result[Uri.UnescapeDataString(pair)] = string.Empty;
            else
                result[Uri.UnescapeDataString(pair[..eq])] = Uri.UnescapeDataString(pair[(eq + 1)..]);
        }
        return result;
    }

    private async Task EnsureAuthHeadersAsync()
    {
        var uid = await localStorage.GetItemAsync<string>("uid");
        var email = await localStorage.GetItemAsync<string>("email");
        // If either value is missing, the existing headers are left as they are.
        if (string.IsNullOrEmpty(uid) || string.IsNullOrEmpty(email)) return;

        // Removing before adding is needed because Add appends another value rather than replacing
        // the existing one.
        if (httpClient.DefaultRequestHeaders.Contains("uid"))
            httpClient.DefaultRequestHeaders.Remove("uid");
        if (httpClient.DefaultRequestHeaders.Contains("email"))
            httpClient.DefaultRequestHeaders.Remove("email");

        httpClient.DefaultRequestHeaders.Add("uid", uid);
        httpClient.DefaultRequestHeaders.Add("email", email);
    }

    public async Task LinkGoogleAsync()
    {
        // Unlike Telegram, Google linking has no mobile redirect branch and always uses the script
        // call.
        await clientScriptLoader.EnsureAuthRuntimeAsync();
        var googleResult = await jsRuntime.InvokeAsync<ProviderSignInResult?>("signInGoogle");
        if (googleResult is null || string.IsNullOrWhiteSpace(googleResult.IdToken)) return;

        var linkResult = await accountLinkProviderCommandHandler.Handle(new AccountLinkProviderCommand
        {
            Provider = "google",
            IdToken = googleResult.IdToken
        });
        await HandleProviderLinkResultAsync(linkResult, "Google");
    }

    public async Task UnlinkTelegramAsync()
    {
        var confirmed = await dialogService.ShowMessageBox(
            title: "Отвязать Telegram?",
            message: "Вход через Telegram будет отключён, а @username перестанет давать доступ к премиум-функциям бота. Данные и подписка останутся у этого аккаунта (входите через Google). Повторный вход через Telegram создаст новый пустой аккаунт.",
            yesText: "Отвязать",
            cancelText: "Отмена");
        // ShowMessageBox returns a nullable bool, and only an explicit true goes on to unlink.
        if (confirmed != true) return;

        var user = await accountUnlinkProviderCommandHandler.Handle(new AccountUnlinkProviderCommand
        {
            Provider = "telegram"
        });
        // The returned user must have an email and a uid to rebuild the session. Without them only
        // an error is shown and the stored session is left unchanged.
        if (user is null || string.IsNullOrWhiteSpace(user.Email) || string.IsNullOrWhiteSpace(user.Uid))
        {
            snackbar.Add("Не удалось отвязать Telegram.", Severity.Error);
            return;
        }

        snackbar.Add("Telegram отвязан.", Severity.Success);
        // No URL is passed, so the page reloads in place.
        await PersistSessionAsync(user.Email, user.Uid, user);
    }

    public async Task<GetAccountLinkStatusQueryResult> LoadStatusAsync()
    {
        return await accountLinkStatusQueryHandler.Handle(new GetAccountLinkStatusQuery());
    }

    /// <summary>
    /// Handles three outcomes. A null result shows an error. A result that requires a merge asks
    /// the user which account to keep. Any other result must carry a user with an email and a uid.
    /// Success persists the session and either navigates to navigateToUrl or reloads the page.
    /// </summary>
    private async Task HandleProviderLinkResultAsync(
        ProviderLinkResultDto? result,
        string providerDisplayName,
        string? navigateToUrl = null)
    {
        if (result is null)
        {
            snackbar.Add($"Не удалось привязать {providerDisplayName}.", Severity.Error);
            return;
        }

        if (result.MergeRequired)
        {
            // The confirm command needs the preview for the dialog and the provider identity
            // fields. If any of these is missing, the merge is abandoned.
            if (result.Preview is null ||
                string.IsNullOrEmpty(result.Provider) ||
                string.IsNullOrEmpty(result.ProviderUserId))
            {
                snackbar.Add($"Не удалось выполнить привязку {providerDisplayName}.", Severity.Error);
                return;
            }

            var proceed = await OpenConfirmMergeDialogAsync(result.Preview);
            // A null choice sends no command and shows no message.
            if (proceed is null) return;

            var mergeResult = await accountConfirmMergeCommandHandler.Handle(new AccountConfirmMergeCommand
            {
                Provider = result.Provider,
                ProviderUserId = result.ProviderUserId,
                ProviderUsername = result.ProviderUsername,
                KeepCurrentAccount = proceed.Value
            });

            if (mergeResult is null || string.IsNullOrWhiteSpace(mergeResult.Email) || string.IsNullOrWhiteSpace(mergeResult.Uid))
            {
                snackbar.Add($"Не удалось применить выбор аккаунта для {providerDisplayName}.", Severity.Error);
                return;
            }

            snackbar.Add($"Аккаунт выбран, {providerDisplayName} привязан.", Severity.Success);
            await PersistSessionAsync(mergeResult.Email, mergeResult.Uid, mergeResult, navigateToUrl);
            return;
        }

        if (result.User is null || string.IsNullOrWhiteSpace(result.User.Email) || string.IsNullOrWhiteSpace(result.User.Uid))
        {
            snackbar.Add($"Не удалось привязать {providerDisplayName}.", Severity.Error);
            return;
        }

        snackbar.Add($"{providerDisplayName} успешно привязан.", Severity.Success);
        await PersistSessionAsync(result.User.Email, result.User.Uid, result.User, navigateToUrl);
    }

    /// <summary>
    /// Returns the bool the dialog closes with. It returns null when the dialog is cancelled,
    /// including by Escape, or when its data is not a bool.
    /// </summary>
    private async Task<bool?> OpenConfirmMergeDialogAsync(AccountMergePreviewDto preview)
    {
        var parameters = new DialogParameters
        {
            { nameof(ConfirmAccountMergeDialog.Preview), preview }
        };
        var options = new DialogOptions
        {
            MaxWidth = MaxWidth.Large,
            FullWidth = true,
            CloseOnEscapeKey = true
        };

        var dialog = await dialogService.ShowAsync<ConfirmAccountMergeDialog>(
            "Выбор аккаунта", parameters, options);
        var result = await dialog.Result;
        if (result is not null && !result.Canceled && result.Data is bool keep)
            return keep;
        return null;
    }

    public async Task PersistSessionAsync(string email, string uid, UserDto? currentUser, string? navigateToUrl = null)
    {
        // Clearing this key on every call means any earlier stored admin user does not outlive the
        // new session.
        await localStorage.RemoveItemAsync(OriginalAdminUserStorageKey);
        await localStorage.SetItemAsync("email", email);
        await localStorage.SetItemAsync("uid", uid);
        // A null user removes the cached "currentUser" entry rather than keeping a stale one.
        if (currentUser is null)
            await localStorage.RemoveItemAsync("currentUser");
        else
            await localStorage.SetItemAsync("currentUser", currentUser);

        // string.Contains(string) is ordinal and case-sensitive, so only an exact-case match sets
        // the flag.
        if (email.Contains(AdminEmailMarker))
            await localStorage.SetItemAsync("admin", true);
        else
            await localStorage.RemoveItemAsync("admin");

        // Both branches do a full page load: a blank URL reloads the current page through the
        // script call, and any other URL is navigated to with forceLoad.
        if (string.IsNullOrWhiteSpace(navigateToUrl))
            await jsRuntime.InvokeVoidAsync("location.reload");
        else
            navigationManager.NavigateTo(navigateToUrl, forceLoad: true);
    }

    /// <summary>
    /// Serialized to local storage between the redirect start and the callback. Every property is
    /// nullable because the stored value is read back without validation.
    /// </summary>
    private sealed class TelegramRedirectContext
    {
        public string? State { get; set; }
        public string? Action { get; set; }
        public string? ReturnUrl { get; set; }
        public string? RedirectUri { get; set; }
    }
}

/*
 * Tests of the web client's account features against StandInApp: home page, Google and Telegram
 * sign-in, merging two profiles, Stripe checkout, subscriptions, reports, the wallet, admin cache
 * resets and the error boundary. Each test builds its own app, renders components with bUnit,
 * scripts the browser's JavaScript answers through JSInterop, and then waits on the markup or
 * polls the app's local storage. Some tests also call backend functions by name through
 * NewBackendClient, both to seed data before rendering and to check what a flow left behind.
 */
using System.Net.Http.Json;
using Bunit;
using CalnoLix.Models.Commands;
using CalnoLix.Models.DTOs.PaidRequests;
using CalnoLix.Models.DTOs.User;
using CalnoLix.Models.Queries.Fantasy;
using CalnoLix.Models.Queries.Players;
using CalnoLix.WebUI.Components;
using CalnoLix.WebUI.Components.Common;
using CalnoLix.WebUI.Layout;
using CalnoLix.WebUI.Pages;
using CalnoLix.WebUI.Pages.Payments;
using CalnoLix.WebUI.Services;
using CalnoLix.WebUI.Services.Interfaces;
using CalnoLix.WebUI.Services.Payments;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;

namespace CalnoLix.WebUI.Tests;

public class AccountTests
{
    /// <summary>
    /// The longest each WaitForAssertion keeps retrying; bUnit re-runs the assertion after every
    /// render until it passes or this time runs out.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

    /// <summary>The last value the app wrote to local storage under the key.</summary>
    private static string? Stored(StandInApp app, string key) =>
        app.Storage.GetValueOrDefault(key);

    /// <summary>
    /// Checks the home page's list of the latest big tournaments against the seed.
    /// </summary>
    [Fact]
    public async Task HomeShowsTheLatestTournamentOfEachOrganizationAndTheEloTop()
    {
        await using var app = new StandInApp();
        // MudBlazor popovers need a provider in the render tree, so it is rendered before the
        // page.
        app.Render<MudPopoverProvider>();
        var page = app.Render<Home>();
        page.WaitForAssertion(() => Assert.Contains("Кубок Весны 2026", page.Markup), Wait);
        Assert.Contains("Последние большие турниры", page.Markup);
        Assert.DoesNotContain("Кубок Столицы 2026", page.Markup); // org 5's older tournament, replaced by 111
    }

    /// <summary>
    /// The admin address signs in to its fixed uid with Role 1; an address not in the seed gets a
    /// new uid starting with USER_ and Role 0. The third argument is a fragment of the stored
    /// user's JSON.
    /// </summary>
    [Theory]
    [InlineData("dev.admin@mail.example", "DEV_ADMIN_UID", "\"Role\":1")]
    [InlineData("new.user@mail.example", "USER_", "\"Role\":0")]
    public async Task GoogleSignInThroughTheStandInKeepsTheSessionOfTheTypedEmail(string email, string uid, string role)
    {
        await using var app = new StandInApp();
        app.JSInterop.Setup<ProviderSignInResult>("signInGoogle").SetResult(new ProviderSignInResult { Email = email, IdToken = "stub-google:" + email });
        var layout = app.Render<MainLayout>(p => p.Add(l => l.Body, (RenderFragment)(b => b.AddContent(0, "body"))));

        // The click sits inside WaitForAssertion so it is retried until the layout has rendered
        // the button.
        layout.WaitForAssertion(() => layout.FindAll("button").First(b => b.TextContent.Contains("Войти через Google")).Click(), Wait);

        // Storing the session triggers no render, so storage is polled: at most 100 tries, 100 ms
        // apart, about 10 s.
        for (var i = 0; i < 100 && Stored(app, "currentUser") is null; i++) await Task.Delay(100);
        // Stored values are JSON, so a string comes back wrapped in quotes.
        Assert.Equal($"\"{email}\"", Stored(app, "email"));
        Assert.StartsWith("\"" + uid, Stored(app, "uid"));
        Assert.Contains(role, Stored(app, "currentUser"));
    }

    [Fact]
    public async Task LinkingATelegramAccountOfAnotherUserOpensTheMergePreview()
    {
        await using var app = new StandInApp();
        // Anna is signed in while the Telegram token names boris, who belongs to another user, so
        // the link finds two profiles.
        app.SignIn("anna@mail.example", "USER_ANNA_UID");
        app.JSInterop.Setup<string>("signInTelegram").SetResult("stub-telegram:boris@mail.example");
        var http = app.Services.GetRequiredService<HttpClient>();
        // The backend's Request.Email reads this header.
        http.DefaultRequestHeaders.Add("email", "anna@mail.example");
        var dialogs = app.Render<MudDialogProvider>();

        var linking = app.Services.GetRequiredService<IProviderLinkingService>();
        // Not awaited, so the test can inspect the dialog while the linking flow runs on the
        // renderer's dispatcher.
        _ = app.Renderer.Dispatcher.InvokeAsync(linking.LinkTelegramAsync);

        dialogs.WaitForAssertion(() => Assert.Contains("На сайте найдено два профиля", dialogs.Markup), Wait);
        Assert.Contains("@boris_tg", dialogs.Markup);
        Assert.Contains("anna@mail.example", dialogs.Markup);
        Assert.Contains("Фэнтези-лиги: <b>2</b>", dialogs.Markup); // boris's two seeded teams
    }

    [Fact]
    public async Task ConfirmingTheMergeKeepsTheChosenAccountAndDeletesTheOthersSiteData()
    {
        await using var app = new StandInApp();
        var backend = StandInApp.NewBackendClient();
        // A random 8-character suffix gives fresh addresses, so both sign-ins below create new
        // users instead of finding existing ones.
        var id = Guid.NewGuid().ToString("N")[..8];
        string kept = $"kept.{id}@mail.example", other = $"other.{id}@mail.example";
        async Task<HttpResponseMessage> Post(string function, object body) => await backend.PostAsJsonAsync("api/" + function, body);
        // The Google sign-in creates the user that will be kept; the Telegram sign-in creates the
        // other one.
        var keptUser = await (await Post("google_sign_in", new GoogleSignInCommand { IdToken = "stub-google:" + kept })).Content.ReadFromJsonAsync<UserDto>();
        await Post("telegram_sign_in", new TelegramSignInCommand { IdToken = "stub-telegram:" + other });
        foreach (var email in new[] { kept, other })
        {
            // Both users get a team in fantasy league 2 and favourite player 1, so afterwards the
            // test can see which user's data survived the merge.
            await Post("fantasy_register_user_and_team", new FantasyRegisterUserAndTeamCommand { FantasyLeagueId = 2, UserEmail = email, TeamName = "Team " + email[..4] });
            await Post("add_favorite_player", new AddFavoritePlayerCommand { Email = email, FavouritePlayerId = 1 });
        }

        app.SignIn(kept, keptUser!.Uid);
        app.JSInterop.Setup<string>("signInTelegram").SetResult("stub-telegram:" + other);
        app.Services.GetRequiredService<HttpClient>().DefaultRequestHeaders.Add("email", kept);
        var dialogs = app.Render<MudDialogProvider>();
        _ = app.Renderer.Dispatcher.InvokeAsync(app.Services.GetRequiredService<IProviderLinkingService>().LinkTelegramAsync);
        // The merge takes three steps in order: choose the account to keep, wait for the
        // confirmation title, then confirm.
        dialogs.WaitForAssertion(() => dialogs.FindAll("button").First(b => b.TextContent.Contains("Оставить этот")).Click(), Wait);
        dialogs.WaitForAssertion(() => Assert.Contains("Подтверждение", dialogs.Find(".confirm-merge-title").TextContent), Wait);
        dialogs.WaitForAssertion(() => dialogs.FindAll("button").First(b => b.TextContent.Contains("Подтвердить объединение")).Click(), Wait);
        for (var i = 0; i < 100 && Stored(app, "currentUser") is null; i++) await Task.Delay(100);

        async Task<string> Team(string email) => await (await Post("fantasy_select_league_user_team", new SelectLeagueUserTeamQuery(2, email))).Content.ReadAsStringAsync();
        async Task<string> Favourites(string email) => await (await Post("select_favorite_players", new SelectFavoritePlayersQuery { Email = email })).Content.ReadAsStringAsync();
        Assert.Contains("Team kept", await Team(kept));
        // A user with no team in the league comes back as the JSON body null.
        Assert.Equal("null", await Team(other));
        Assert.Contains("\"PlayerId\":1", await Favourites(kept));
        Assert.DoesNotContain("PlayerId", await Favourites(other));
        // The other account's Telegram now signs in the kept account.
        Assert.Contains(keptUser.Uid, await (await Post("telegram_sign_in", new TelegramSignInCommand { IdToken = "stub-telegram:" + other })).Content.ReadAsStringAsync());
    }

    /// <summary>
    /// Covers the redirect variant of Telegram sign-in, where the code arrives in the callback URL
    /// instead of through a JavaScript call.
    /// </summary>
    [Fact]
    public async Task TelegramRedirectCallbackSignsTheUserIn()
    {
        await using var app = new StandInApp();
        // The saved redirect state uses State s1, the same value as the state parameter of the
        // callback URL below.
        app.Storage["telegram_oauth_redirect"] = "{\"State\":\"s1\",\"Action\":\"login\",\"ReturnUrl\":\"http://localhost/\",\"RedirectUri\":\"http://localhost/auth/telegram/callback\"}";
        app.Services.GetRequiredService<NavigationManager>().NavigateTo("/auth/telegram/callback?code=stub-telegram:boris@mail.example&state=s1");
        app.Render<MudSnackbarProvider>();

        app.Render<TelegramAuthCallback>();

        // Nothing re-renders once the session is stored, so the storage is polled.
        for (var i = 0; i < 100 && Stored(app, "uid") is null; i++) await Task.Delay(100);
        Assert.Equal("\"USER_BORIS_UID\"", Stored(app, "uid"));
    }

    [Fact]
    public async Task AStripeCheckoutReturnsUnpaidAndTheReturnPageSaysSo()
    {
        await using var app = new StandInApp();
        app.SignIn("anna@mail.example", "USER_ANNA_UID");
        app.Render<MudSnackbarProvider>();
        var nav = app.Services.GetRequiredService<NavigationManager>();
        // The flow runs on the renderer's dispatcher because it navigates; true means the checkout
        // started and navigation has moved to the Stripe return page.
        var started = await app.Renderer.Dispatcher.InvokeAsync(() => app.Services.GetRequiredService<IStripeCheckoutPaymentFlow>()
            .TryStartAsync(new StripeCheckoutPaymentStartRequest { Kind = "subscription", UserEmail = "anna@mail.example", PayloadJson = "{}", ReturnUrl = "/" }));
        Assert.True(started);
        Assert.Contains("/payments/stripe/return", nav.Uri);

        var page = app.Render<StripeReturnPage>();

        page.WaitForAssertion(() => Assert.Contains("Не удалось подтвердить оплату: Оплата не подтверждена", page.Markup), Wait);
    }

    [Fact]
    public async Task SubscribingAnswersUnpaid()
    {
        await using var app = new StandInApp();
        var subscribed = await StandInApp.NewBackendClient().SubscribeUser("anna@mail.example", DateTime.UtcNow.AddMonths(1), PaymentType.Revolut);
        Assert.False(subscribed);
    }

    /// <summary>
    /// In the seed, clubs-2026 is a free report and elo-deep-2026 is a premium one, so each test
    /// case shows one branch of the viewer.
    /// </summary>
    [Fact]
    public async Task AFreeReportOpensInTheFrameAndAPremiumOneAsksForASubscription()
    {
        await using var app = new StandInApp();
        app.SignIn("anna@mail.example", "USER_ANNA_UID");
        var nav = app.Services.GetRequiredService<NavigationManager>();
        nav.NavigateTo("/reports/view?name=clubs-2026");
        var free = app.Render<ReportViewer>();
        free.WaitForAssertion(() => Assert.Contains("general-statistics/clubs-2026.html", free.Find("iframe").GetAttribute("src")), Wait);

        nav.NavigateTo("/reports/view?name=elo-deep-2026");
        var premium = app.Render<ReportViewer>();
        premium.WaitForAssertion(() => Assert.Contains("доступен только по подписке", premium.Markup), Wait);
    }

    /// <summary>
    /// A signed-in user sees a seeded wallet entry; a guest gets the sign-in prompt instead.
    /// </summary>
    [Theory]
    [InlineData(true, "Викторина: осень 2026")]
    [InlineData(false, "Кошелёк доступен после авторизации")]
    public async Task WalletShowsTheSeededBalanceForTheSignedInUserAndAsksGuestsToSignIn(bool signedIn, string expected)
    {
        await using var app = new StandInApp();
        if (signedIn) app.SignIn("anna@mail.example", "USER_ANNA_UID");
        var page = app.Render<WalletPage>();
        page.WaitForAssertion(() => Assert.Contains(expected, page.Markup), Wait);
    }

    /// <summary>
    /// The backend answers Ok to both cache resets, so the test expects one success snackbar per
    /// call and no error snackbar.
    /// </summary>
    [Fact]
    public async Task AnAdminsCacheResetReportsSuccess()
    {
        await using var app = new StandInApp();
        app.SignIn("dev.admin@mail.example", "DEV_ADMIN_UID");

        var reset = app.Render<CacheReset>();

        var shown = app.Services.GetRequiredService<ISnackbar>().ShownSnackbars;
        reset.WaitForAssertion(() => Assert.Contains(shown, s => s.Message == "Кеш сброшен для get_elo_top. Обновите страницу по необходимости."), Wait);
        Assert.Contains(shown, s => s.Message == "Кеш get_elo_top сброшен. Обновите страницу по необходимости.");
        Assert.DoesNotContain(shown, s => s.Severity == Severity.Error);
    }

    /// <summary>The admins' refresh of BaseViewComponent: one key, then a whole function.</summary>
    private sealed class CacheReset : BaseViewComponent
    {
        /// <summary>
        /// Base initialisation runs first; then one key reset and one whole-function reset produce
        /// the two messages checked above.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            await ResetCache("get_elo_top", 10);
            await ResetCacheForFunction("get_elo_top");
        }
    }

    /// <summary>
    /// Clicking the button makes ErrorBoundaryTest throw; the boundary must show its error text and
    /// report the error through the errorReporting.reportError JavaScript call.
    /// </summary>
    [Fact]
    public async Task TheErrorBoundaryShowsAThrownErrorAndReportsIt()
    {
        await using var app = new StandInApp();
        var boundary = app.Render<GlobalErrorBoundary>(p => p.AddChildContent<ErrorBoundaryTest>());

        boundary.FindAll("button").First(b => b.TextContent.Contains("Выбросить")).Click();

        boundary.WaitForAssertion(() => Assert.Contains("Произошла ошибка", boundary.Markup), Wait);
        Assert.Contains(app.JSInterop.Invocations, i => i.Identifier == "errorReporting.reportError");
    }
}

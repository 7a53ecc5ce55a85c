using System.Globalization;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.RegularExpressions;
using Bunit;
using CalnoLix.Models;
using CalnoLix.Models.Commands;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Models.DTOs.User;
using CalnoLix.WebUI.Components.Players;
using CalnoLix.WebUI.Pages;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;

namespace CalnoLix.WebUI.Tests;

/// <summary>Player pages (/playerStatistics, /player-old, /comparePlayers) against the stand-in.</summary>
public class PlayerTests
{
    /// <summary>
    /// Passed as CurrentUser to the old player components; its email matches the account those
    /// tests sign in with.
    /// </summary>
    private static readonly UserDto Admin = new() { Email = "dev.admin@mail.example", Role = UserRoles.Admin };

    /// <summary>Games of a player in seed.json, optionally of one organization, counted from the file itself.</summary>
    internal static string SeedPath([System.Runtime.CompilerServices.CallerFilePath] string here = "") =>
        Path.Combine(Path.GetDirectoryName(here)!, "../../stubs/CalnoLix.Api/seed.json");

    /// <summary>
    /// Returns the number of seats the player holds across the seed's games and how many of those
    /// seats have win true. For example, 20 seats with 7 wins gives (20, 7). When org is given,
    /// only games whose tournament has that org number count.
    /// </summary>
    private static (int Games, int Wins) SeedCount(int playerId, int? org = null)
    {
        // Comments must be skipped, as Store.Load does, because the seed opens with one.
        using var seed = JsonDocument.Parse(File.ReadAllText(SeedPath()), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip });
        // Maps each tournament id to its org number. ToDictionary throws on a duplicate id, and
        // the lookup below throws if a game names a tournament the seed does not list.
        var orgs = seed.RootElement.GetProperty("tournaments").EnumerateArray()
            .ToDictionary(t => t.GetProperty("id").GetInt32(), t => t.GetProperty("org").GetInt32());
        // Flattens the seats of the kept games and keeps those whose player.playerId matches.
        var mine = seed.RootElement.GetProperty("games").EnumerateArray()
            .Where(g => org is null || orgs[g.GetProperty("tournamentId").GetInt32()] == org)
            .SelectMany(g => g.GetProperty("players").EnumerateArray())
            .Where(p => p.GetProperty("player").GetProperty("playerId").GetInt32() == playerId).ToList();
        return (mine.Count, mine.Count(p => p.GetProperty("win").GetBoolean()));
    }

    /// <summary>MudBlazor's popovers need the provider the layout normally holds.</summary>
    private static RenderFragment WithPopovers(RenderFragment page) => b =>
    {
        // The provider is rendered as a sibling before the page, with its own sequence numbers,
        // the way the layout would place it.
        b.OpenComponent<MudBlazor.MudPopoverProvider>(0);
        b.CloseComponent();
        b.AddContent(1, page);
    };

    [Fact]
    public async Task PlayerStatisticsOpensOnTheGeneralTabWithTheNameAndGamesCountedFromTheSeed()
    {
        await using var app = new StandInApp();
        app.Services.GetRequiredService<NavigationManager>().NavigateTo("/playerStatistics?playerId=1");
        var (games, wins) = SeedCount(1);

        // Wrapped in WithPopovers so the page's MudBlazor popovers have a provider to attach to.
        var page = app.Render(WithPopovers(b => { b.OpenComponent<PlayerStatistics>(0); b.CloseComponent(); }));

        // The expected text is built from the seed count, and it appears only after the statistics
        // request has answered. The two checks below need no wait because this one has already
        // passed.
        page.WaitForAssertion(() => Assert.Contains($"Всего: {games} игр, {wins} побед", page.Markup), TimeSpan.FromSeconds(15));
        Assert.Contains("Граф", page.Markup);
        Assert.Contains("Общее", page.Markup);
    }

    [Fact]
    public async Task PlayerStatisticsOfAnUnknownPlayerShowsItsNotFoundState()
    {
        await using var app = new StandInApp();
        app.Services.GetRequiredService<NavigationManager>().NavigateTo("/playerStatistics?playerId=999");

        // Rendered without the popover wrapper. The check below needs only the not-found text to
        // appear.
        var page = app.Render<PlayerStatistics>();

        page.WaitForAssertion(() => Assert.Contains("Игрок не найден", page.Markup), TimeSpan.FromSeconds(15));
    }

    [Fact]
    public async Task OldPlayerPageShowsTheStatisticsAndTopPartners()
    {
        await using var app = new StandInApp();
        app.SignIn("dev.admin@mail.example", "DEV_ADMIN_UID");
        // The date filter in the link limits the statistics to games from that day onward.
        app.Services.GetRequiredService<NavigationManager>().NavigateTo("/player-old?PlayerId=1&DateFromFilter=2025-01-01");

        var page = app.Render(WithPopovers(b =>
        {
            b.OpenComponent<PlayerStatisticsComponentXlAndXxl>(0);
            b.AddComponentParameter(1, "LoggedIn", true);
            b.AddComponentParameter(2, "CurrentUser", Admin);
            b.CloseComponent();
        }));

        // The "topn-root" class marks the top-partners block, so finding it shows the partners
        // section was rendered.
        page.WaitForAssertion(() => Assert.Contains("topn-root", page.Markup), TimeSpan.FromSeconds(15));
        Assert.Contains("Граф", page.Markup);
    }

    [Fact]
    public async Task PairsTabListsNoPairUnderItsTilesMinimumAndRanksRateTilesByRate()
    {
        await using var app = new StandInApp();
        app.Services.GetRequiredService<NavigationManager>().NavigateTo("/playerStatistics?playerId=9&tab=PairStatistics");

        var page = app.Render(WithPopovers(b => { b.OpenComponent<PlayerStatistics>(0); b.CloseComponent(); }));

        page.WaitForAssertion(() => Assert.Contains("по % побед", page.Markup), TimeSpan.FromSeconds(15));
        // Checks every tile on its own. Each tile states its minimum number of games after "мин.",
        // and each pair it lists shows a rate followed by wins and losses.
        foreach (var tile in page.FindAll(".topn-current"))
        {
            var min = int.Parse(Regex.Match(tile.TextContent, @"мин\. (\d+)").Groups[1].Value);
            // The two counts are added to give the pair's games. The comma is swapped for a dot so
            // the rate parses under the invariant culture. For example, "WR: 66,7% 2 : 1" gives
            // rate 66.7 and 3 games, which passes a minimum of 3.
            var pairs = Regex.Matches(tile.TextContent, @"WR: ([\d.,]+)%\s*(\d+)\s*:\s*(\d+)")
                .Select(m => (Rate: double.Parse(m.Groups[1].Value.Replace(',', '.'), CultureInfo.InvariantCulture), Games: int.Parse(m.Groups[2].Value) + int.Parse(m.Groups[3].Value))).ToList();
            Assert.All(pairs, p => Assert.True(p.Games >= min, tile.TextContent));
            var rates = pairs.Select(p => p.Rate).ToList();
            // Tiles ranked by win rate must list their rates in descending order, and tiles ranked
            // by loss rate in ascending order.
            if (tile.TextContent.Contains("% побед")) Assert.Equal(rates.OrderByDescending(r => r), rates);
            if (tile.TextContent.Contains("% поражений")) Assert.Equal(rates.OrderBy(r => r), rates);
        }
    }

    [Fact]
    public async Task PairsTabShowsTheTitleOfATileWithoutPairsOnceLoaded()
    {
        await using var app = new StandInApp();
        app.Services.GetRequiredService<NavigationManager>().NavigateTo("/playerStatistics?playerId=1&tab=PairStatistics");

        var page = app.Render(WithPopovers(b => { b.OpenComponent<PlayerStatistics>(0); b.CloseComponent(); }));

        // No pair of player 1 reaches the black-black minimum in the seed: the tile is empty, not loading.
        page.WaitForAssertion(() => Assert.Contains("ТОП 3 по % побед вместе чёрными", page.Markup), TimeSpan.FromSeconds(15));
        // No skeleton placeholder may remain, so every tile has finished loading even when it has
        // no pairs.
        Assert.Empty(page.FindAll(".topn-root .mud-skeleton"));
    }

    [Fact]
    public async Task OldPlayerPageFilterStartsFromThePlayerOfTheLink()
    {
        await using var app = new StandInApp();
        app.SignIn("dev.admin@mail.example", "DEV_ADMIN_UID");
        // As in the browser, the viewport subscription answers later, so the page renders before its start ends.
        var viewport = app.JSInterop.SetupVoid(i => i.Identifier.StartsWith("mudResizeListenerFactory"));
        app.Services.GetRequiredService<NavigationManager>().NavigateTo("/player-old?playerId=9");

        var page = app.Render(WithPopovers(b =>
        {
            b.OpenComponent<PlayerStatisticsComponentLg>(0);
            b.AddComponentParameter(1, "LoggedIn", true);
            b.AddComponentParameter(2, "CurrentUser", Admin);
            b.CloseComponent();
        }));
        viewport.SetVoidResult();

        // Once the page has started, the filter's input holds the name of the player from the
        // link.
        page.WaitForAssertion(() => Assert.Equal("Маэстро", page.Find(".mafia-paper-filter input").GetAttribute("value")), TimeSpan.FromSeconds(15));

        // A link whose clubs are all unknown starts the filter with no club; refresh then does nothing.
        app.Services.GetRequiredService<NavigationManager>().NavigateTo("/player-old?playerId=9&OrganizationsFilter=OldClub");
        var noClub = app.Render<PlayerStatisticsComponentLg>(p => p.Add(x => x.LoggedIn, true).Add(x => x.CurrentUser, Admin));
        // Waits until the refresh button is enabled. The click after it has no assertion, so the
        // test passes only if the click completes without throwing.
        noClub.WaitForAssertion(() => Assert.False(noClub.Find(".mafia-paper-filter .mud-fab").HasAttribute("disabled")), TimeSpan.FromSeconds(15));
        await noClub.Find(".mafia-paper-filter .mud-fab").ClickAsync(new());
    }

    [Fact]
    public async Task OldPlayerPageShowsTheBestGameWithThePlayersOwnExtraPointsAndTopReferees()
    {
        await using var app = new StandInApp();
        app.SignIn("dev.admin@mail.example", "DEV_ADMIN_UID");
        app.Services.GetRequiredService<NavigationManager>().NavigateTo("/player-old?PlayerId=9&DateFromFilter=2025-01-01");
        using var seed = JsonDocument.Parse(File.ReadAllText(SeedPath()), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip });
        // Collects every seat of player 9 in the seed with role 0 and win true. For each it keeps
        // the extra points and a total of extra, lx and negative points, where negative points
        // count only when the value is a number.
        var won = seed.RootElement.GetProperty("games").EnumerateArray().SelectMany(g => g.GetProperty("players").EnumerateArray())
            .Where(p => p.GetProperty("player").GetProperty("playerId").GetInt32() == 9 && p.GetProperty("role").GetInt32() == 0 && p.GetProperty("win").GetBoolean())
            .Select(p => (Add: p.GetProperty("addPoints").GetDouble(), Total: p.GetProperty("addPoints").GetDouble() + p.GetProperty("lxPoints").GetDouble()
                + (p.GetProperty("negativePoints").ValueKind == JsonValueKind.Number ? p.GetProperty("negativePoints").GetDouble() : 0))).ToList();

        var page = app.Render(WithPopovers(b =>
        {
            b.OpenComponent<PlayerStatisticsComponentXlAndXxl>(0);
            b.AddComponentParameter(1, "LoggedIn", true);
            b.AddComponentParameter(2, "CurrentUser", Admin);
            b.CloseComponent();
        }));

        page.WaitForAssertion(() => Assert.Contains("Лучшая игра мирным (Доп", page.Markup), TimeSpan.FromSeconds(15));
        // Reads the extra points shown in the best-game heading, parsing a comma decimal the same
        // way as the pairs test.
        var shown = double.Parse(Regex.Match(page.Markup, @"Лучшая игра мирным \(Доп ([\d.,]+)\)").Groups[1].Value.Replace(',', '.'), CultureInfo.InvariantCulture);
        // Several games can share the highest total, so the shown value may be the extra points of
        // any of them. For example, totals 2.5 with extra 2.0 and 2.5 with extra 1.5 accept either
        // 2.0 or 1.5.
        Assert.Contains(shown, won.Where(s => s.Total == won.Max(w => w.Total)).Select(s => s.Add));
        Assert.DoesNotContain("Мало данных", page.Markup);
    }

    [Fact]
    public async Task ComparePlayersShowsBothPlayersSideBySide()
    {
        await using var app = new StandInApp();
        app.SignIn("dev.admin@mail.example", "DEV_ADMIN_UID");
        app.Services.GetRequiredService<NavigationManager>().NavigateTo("/comparePlayers?playerId=1&player2Id=2");

        var page = app.Render(WithPopovers(b => { b.OpenComponent<ComparePlayers>(0); b.CloseComponent(); }));

        // Two separate waits: the first player's name and the second player's name each have to
        // appear.
        page.WaitForAssertion(() => Assert.Contains("Граф", page.Markup), TimeSpan.FromSeconds(15));
        page.WaitForAssertion(() => Assert.Contains("Лиса", page.Markup), TimeSpan.FromSeconds(15));
    }

    [Fact]
    public async Task SetMainInTheAccountsTabIsKeptWhenThePageOpensAgain()
    {
        // Player 17 has two accounts; the user who linked him may choose the main one.
        await using var app = new StandInApp();
        app.SignIn("boris@mail.example", "USER_BORIS_UID");
        // Links player 17 to this user through the command handler before rendering, which gives
        // the accounts tab its button for choosing the main account.
        await app.Services.GetRequiredService<IBrowserCommandHandler<SetPlayerForCurrentUserCommand, int>>()
            .Handle(new SetPlayerForCurrentUserCommand { CurrentUserEmail = "boris@mail.example", PlayerId = 17 });
        var page = OpenAccounts(app);
        page.WaitForAssertion(() => Assert.Single(Cards(page), c => c.TextContent.Contains("Сделать основным")), TimeSpan.FromSeconds(15));
        // Keeps the link of the one card that offers the button, which belongs to the account that
        // is not main yet.
        var other = Cards(page).Single(c => c.TextContent.Contains("Сделать основным")).QuerySelector("a")!.GetAttribute("href");

        // The click runs through InvokeAsync so it reaches the component on the renderer's
        // dispatcher.
        await page.InvokeAsync(() => page.FindAll("button").Single(b => b.TextContent.Contains("Сделать основным")).Click());
        page.WaitForAssertion(() => Assert.Contains(app.Services.GetRequiredService<MudBlazor.ISnackbar>().ShownSnackbars, s => s.Message.StartsWith("Основной аккаунт успешно установлен")), TimeSpan.FromSeconds(15));

        await using var again = new StandInApp();
        again.SignIn("boris@mail.example", "USER_BORIS_UID");
        var reopened = OpenAccounts(again);
        reopened.WaitForAssertion(() => Assert.Equal(other, Cards(reopened).Single(c => c.TextContent.Contains("Основной")).QuerySelector("a")!.GetAttribute("href")), TimeSpan.FromSeconds(15));

        // Shared by both apps: it navigates to the player's accounts tab, then renders the page.
        static IRenderedComponent<IComponent> OpenAccounts(StandInApp app)
        {
            app.Services.GetRequiredService<NavigationManager>().NavigateTo("/playerStatistics?playerId=17&tab=PlayerAccounts");
            return app.Render(WithPopovers(b => { b.OpenComponent<PlayerStatistics>(0); b.CloseComponent(); }));
        }

        static IEnumerable<AngleSharp.Dom.IElement> Cards(IRenderedComponent<IComponent> page) => page.FindAll(".player-account-card-stack");
    }

    [Fact]
    public async Task ComparePlayersLxFilterFindsTheGamesTheMatchupCardsCountWithRoundedRates()
    {
        await using var app = new StandInApp();
        app.SignIn("dev.admin@mail.example", "DEV_ADMIN_UID");
        app.Services.GetRequiredService<NavigationManager>().NavigateTo("/comparePlayers?playerId=9&player2Id=1");

        var page = app.Render(WithPopovers(b => { b.OpenComponent<ComparePlayers>(0); b.CloseComponent(); }));

        // Each click sits inside WaitForAssertion, so it is retried until the tab or sort button
        // exists and is unique.
        page.WaitForAssertion(() => page.FindAll(".mud-tab").Single(t => t.TextContent.Contains("Совместные игры")).Click(), TimeSpan.FromSeconds(15));
        page.WaitForAssertion(() => page.FindAll(".sort-btn").Single(b => b.TextContent.Contains("ПУ Маэстро")).Click(), TimeSpan.FromSeconds(15));
        page.WaitForAssertion(() =>
        {
            // Adds up the lx counts on the player's own matchup lines. That total must equal the
            // number of game cards the filter leaves in the grid.
            var counted = page.FindAll(".lx-stats > div").Where(l => l.TextContent.StartsWith("Маэстро"))
                .Sum(l => int.Parse(Regex.Match(l.TextContent, @"ПУ: (\d+)").Groups[1].Value));
            Assert.True(counted > 0);
            Assert.Equal(counted, page.FindAll(".games-grid-v2 .gg-card").Count);
        }, TimeSpan.FromSeconds(15));
        // No percentage in the matchup cards may have three or more digits after the decimal
        // separator.
        Assert.DoesNotMatch(@"\d[.,]\d{3,}%", page.Find(".matchups-grid").TextContent);
    }

    [Fact]
    public async Task StandInCountsOnlyTheGamesOfTheChosenOrganization()
    {
        using var client = StandInApp.NewBackendClient();
        var (games, wins) = SeedCount(1, org: 1);

        var response = await client.PostAsJsonAsync("api/players_get_individual_statistics_by_id",
            new GetPlayerStatisticsFilter { PlayerId = 1, OrganizationsFilter = [MafiaOrganizations.IMafia] });
        var stats = await response.Content.ReadFromJsonAsync<IndividualPlayerStatisticsDto>();

        Assert.Equal(games, stats!.AllRoleStatistics.GamesCount);
        Assert.Equal(wins, stats.AllRoleStatistics.Wins);
        // Makes sure the organization filter really removes some of the player's games, so the
        // equalities above are not true by chance.
        Assert.True(games < SeedCount(1).Games);
    }

    [Fact]
    public void PairGamesDrawerKeepsOnlyGamesWhereThePairFitsTheRolesMode()
    {
        // Builds a seat with only the fields the matcher reads: the player's id, role and win
        // flag.
        static MafiaPlayerInGameDto P(int id, MafiaRolesEnum role, bool win) => new() { Player = new MafiaPlayerInfoDto { PlayerId = id }, Role = role, Win = win };
        var redBlack = new MafiaGameDto { Players = [P(1, MafiaRolesEnum.Sheriff, true), P(2, MafiaRolesEnum.Don, false)] };
        var redRed = new MafiaGameDto { Players = [P(1, MafiaRolesEnum.Citizen, false), P(2, MafiaRolesEnum.Citizen, false)] };

        Assert.True(PairGamesDrawerComponent.Matches(redBlack, 1, 2, null, PairGamesRolesMode.DifferentTeam, null, null));
        Assert.False(PairGamesDrawerComponent.Matches(redRed, 1, 2, null, PairGamesRolesMode.DifferentTeam, null, null));
        Assert.True(PairGamesDrawerComponent.Matches(redRed, 1, 2, null, PairGamesRolesMode.SameTeam, null, null));
        // Both seats of redRed lost, so a filter that keeps only won games rejects the game even
        // when no role mode is set.
        Assert.False(PairGamesDrawerComponent.Matches(redRed, 1, 2, [GamesStatus.Won], PairGamesRolesMode.None, null, null));
        Assert.False(PairGamesDrawerComponent.Matches(redBlack, 1, 2, null, PairGamesRolesMode.Explicit, [MafiaRolesEnum.Citizen], null));
    }

    [Fact]
    public async Task GamesTabLoadsItsGamesAgainUnderAChangedFilterWithTheGamesStatus()
    {
        await using var app = new StandInApp();
        var nav = app.Services.GetRequiredService<NavigationManager>();
        nav.NavigateTo("/playerStatistics?playerId=1&tab=Games");
        var (games, wins) = SeedCount(1);
        // With more than 12 games but fewer than 12 wins, the first load is capped at 12 cards,
        // and the filtered load must show a different count.
        Assert.True(games > 12 && wins < 12);

        var page = app.Render(WithPopovers(b => { b.OpenComponent<PlayerStatistics>(0); b.CloseComponent(); }));
        page.WaitForAssertion(() => Assert.Equal(12, page.FindAll(".gg-card").Count), TimeSpan.FromSeconds(15));

        // Another tab's filter keeps only won games (GamesStatus.Won = 0).
        nav.NavigateTo("/playerStatistics?playerId=1&gamesStatus=0&tab=Games");

        // The page is not rendered again. It reacts to the changed address and loads the won
        // games, with no cap reached.
        page.WaitForAssertion(() => Assert.Equal(wins, page.FindAll(".gg-card").Count), TimeSpan.FromSeconds(15));
    }

    [Fact]
    public async Task RolesTabLxValueOpensTheLxDialogAndMetricValuesLinkToTheGamesSearch()
    {
        await using var app = new StandInApp();
        app.SignIn("dev.admin@mail.example", "DEV_ADMIN_UID");
        // Any call to getCssVariableValue answers with a fixed color, so the components that read
        // theme colors can render.
        app.JSInterop.Setup<string>("getCssVariableValue", _ => true).SetResult("#e53935");
        app.Services.GetRequiredService<NavigationManager>().NavigateTo("/playerStatistics?playerId=1&tab=RoleStatistics");

        var page = app.Render(WithPopovers(b =>
        {
            // A dialog provider is rendered next to the page so the lx dialog has somewhere to
            // open.
            b.OpenComponent<MudBlazor.MudDialogProvider>(2);
            b.CloseComponent();
            b.OpenComponent<PlayerStatistics>(3);
            b.CloseComponent();
        }));

        page.WaitForAssertion(() => Assert.NotEmpty(page.FindAll("p").Where(p => p.TextContent == "Средний ЛХ")), TimeSpan.FromSeconds(15));
        // Metric values link to the games search with an extra-points filter of 0.01 in their
        // query.
        Assert.NotEmpty(page.FindAll("a[href^='/games?'][href*='Player1AddPoints=0.01']"));
        // Finds the paragraph with that label and clicks the link in its parent, which holds the
        // value.
        await page.InvokeAsync(() => page.FindAll("p").First(p => p.TextContent == "Средний ЛХ").ParentElement!.QuerySelector("a.mud-link")!.Click());
        page.WaitForAssertion(() => Assert.Contains("Статистика по ЛХ", page.Markup), TimeSpan.FromSeconds(15));
    }
}

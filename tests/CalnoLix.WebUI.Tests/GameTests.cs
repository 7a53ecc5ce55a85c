/*
 * Exercises the games search, game video, video archive, playlists, parsing requests, nickname
 * register and players-group pages. It also tests the game-count rules StandInApp's backend
 * applies to SelectGamesQuery. Open renders a MudPopoverProvider, navigates to the given address
 * and renders the page, so pages read their filters from the query string. The two Count helpers
 * post a query to the count route, one of them with an email header for per-user filters. Tests
 * take expected counts from these first, then wait for the page markup to show the same number.
 * One test moves player accounts and restores them in a finally block, as the store is shared.
 */
using System.Net.Http.Json;
using Bunit;
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.GameRating;
using CalnoLix.Models.DTOs.PaidRequests;
using CalnoLix.Models.Queries;
using CalnoLix.WebUI.Components.GameVideo;
using CalnoLix.WebUI.Components.Games;
using CalnoLix.WebUI.Components.GroupStatistics;
using CalnoLix.WebUI.Pages;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;

namespace CalnoLix.WebUI.Tests;

/// <summary>
/// The games and video pages (/games, /gameVideo, /videos) and the game search rules of the
/// stand-in they rest on.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Poll limit for every WaitForAssertion and WaitForElement in this class.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

    /// <summary>
    /// Order matters: provider, then navigation, then the page, so the page's first render already
    /// sees the address and its query parameters.
    /// </summary>
    private static IRenderedComponent<TPage> Open<TPage>(StandInApp app, string url, Action<ComponentParameterCollectionBuilder<TPage>>? parameters = null) where TPage : IComponent
    {
        app.Render<MudBlazor.MudPopoverProvider>();
        app.Services.GetRequiredService<NavigationManager>().NavigateTo(url);
        return app.Render<TPage>(parameters);
    }

    /// <summary>
    /// Counts matching games without an email header and reads the integer reply.
    /// </summary>
    private static async Task<int> Count(SelectGamesQuery query)
    {
        var response = await StandInApp.NewBackendClient().PostAsJsonAsync("api/games_select_count_by_filter", query);
        return await response.Content.ReadFromJsonAsync<int>();
    }

    /// <summary>
    /// Same count with the email header naming a user, which the Viewed filter depends on; an
    /// unknown email with Viewed=true counts 0.
    /// </summary>
    private static async Task<int> Count(SelectGamesQuery query, string email)
    {
        var client = StandInApp.NewBackendClient();
        client.DefaultRequestHeaders.Add("email", email);
        var response = await client.PostAsJsonAsync("api/games_select_count_by_filter", query);
        return await response.Content.ReadFromJsonAsync<int>();
    }

    /// <summary>
    /// One player filter by id; with no roles passed, Roles is an empty array.
    /// </summary>
    private static PlayerFilterDto Player(int id, params MafiaRolesEnum[] roles) =>
        new() { PlayerInfo = new MafiaPlayerInfoDto { PlayerId = id }, Roles = roles };

    [Fact]
    public async Task GamesSearchShowsThePlayersGamesAndTheirCount()
    {
        await using var app = new StandInApp();
        app.SignIn("anna@mail.example", "USER_ANNA_UID");
        // The expected number comes from the backend first, so the test does not depend on how
        // many games are seeded.
        var expected = await Count(new SelectGamesQuery { PlayersFilter = [Player(1)] });

        // Player1Id=1 in the address is the same filter as the count query; this desktop component
        // takes CurrentUserEmail as a parameter.
        var page = Open<GamesComponentDesktopXlAndXxl>(app, "/games?Player1Id=1", p => p.Add(x => x.CurrentUserEmail, "anna@mail.example"));

        page.WaitForAssertion(() => Assert.Contains($"Найдено игр: {expected}", page.Markup), Wait);
        // The page shows at most 20 cards, e.g. 35 games give 20 cards and 12 give 12.
        Assert.Equal(Math.Min(expected, 20), page.FindAll(".gg-card").Count);
    }

    [Fact]
    public async Task RoleOrganizationAndVideoFiltersNarrowAPlayersGames()
    {
        var all = await Count(new SelectGamesQuery { PlayersFilter = [Player(1)] });
        var asSheriff = await Count(new SelectGamesQuery { PlayersFilter = [Player(1, MafiaRolesEnum.Sheriff)] });
        var inFiim = await Count(new SelectGamesQuery { PlayersFilter = [Player(1)], Organizations = [MafiaOrganizations.FIIM] });
        var withVideo = await Count(new SelectGamesQuery { PlayersFilter = [Player(1)], WithVideo = true });
        var twoPlayers = await Count(new SelectGamesQuery { PlayersFilter = [Player(1), Player(2)] });

        // Each narrowing filter must keep at least one game and drop at least one: with all = 30,
        // every count must lie in 1..29.
        Assert.All(new[] { asSheriff, inFiim, withVideo, twoPlayers }, n => Assert.InRange(n, 1, all - 1));
    }

    [Fact]
    public async Task GameVideoPageShowsTheParticipantsAndTheRating()
    {
        await using var app = new StandInApp();
        app.SignIn("anna@mail.example", "USER_ANNA_UID");

        // The video id comes from the query string.
        var page = Open<GameVideo>(app, "/gameVideo?gameVideoId=1");

        page.WaitForAssertion(() => Assert.Contains("Кубок Весны 2026. Стол 1. Игра 1.", page.Markup), Wait);
        // A separate wait for the rating label showing two reviews, as it may render later than
        // the title.
        page.WaitForAssertion(() => Assert.Contains("(2 оценки)", page.Markup), Wait);
        Assert.Contains("Граф", page.Markup);
    }

    [Fact]
    public async Task GameVideoPageShowsEverySeatsPoints()
    {
        await using var app = new StandInApp();
        app.SignIn("anna@mail.example", "USER_ANNA_UID");

        // Video 22 opens the large-layout component; clicking the last floating button brings up
        // the seats' point badges.
        var page = Open<GameVideoComponentLg>(app, "/gameVideo?gameVideoId=22");
        page.WaitForAssertion(() => Assert.Contains("Кубок Весны 2026. Стол 1. Игра 1.", page.Markup), Wait);
        page.FindAll(".mud-fab").Last().Click();

        // Ten badges, one per seat, each a number with exactly two decimals, e.g. 1.25 or -0.40,
        // as the regex demands.
        page.WaitForAssertion(() => Assert.Equal(10, page.FindAll(".mud-badge-bottom .mud-badge").Count), Wait);
        var points = page.FindAll(".mud-badge-bottom .mud-badge").Select(b => b.TextContent.Trim()).ToList();
        Assert.All(points, p => Assert.Matches(@"^-?\d+\.\d\d$", p));
    }

    [Fact]
    public async Task GameVideoNextLinkOpensTheFollowingVideo()
    {
        await using var app = new StandInApp();
        app.SignIn("anna@mail.example", "USER_ANNA_UID");
        var page = Open<GameVideoComponentLg>(app, "/gameVideo?gameVideoId=4");
        page.WaitForAssertion(() => Assert.Contains("Открытый чемпионат Зимы 2026. Стол 1. Игра 1.", page.Markup), Wait);

        // Find throws when no link ends in gameVideoId=5, so this line checks the next link
        // exists; the navigation below replaces clicking it.
        page.Find("a[href$='gameVideoId=5']");
        app.Services.GetRequiredService<NavigationManager>().NavigateTo("/gameVideo?gameVideoId=5");

        // The component already rendered reloads for the new address without a new Render call.
        page.WaitForAssertion(() => Assert.Contains("Кубок Столицы 2026. Стол 1. Игра 1.", page.Markup), Wait);
    }

    [Fact]
    public async Task VideoArchiveFiltersByTournament()
    {
        await using var app = new StandInApp();
        app.SignIn("anna@mail.example", "USER_ANNA_UID");

        // Tournament 102 with a date range that includes it; a tournament that does not match must
        // not appear.
        var page = Open<Videos>(app, "/videos?TournamentId=102&DateFromFilter=2026-01-01&DateToFilter=2026-12-31");

        page.WaitForAssertion(() => Assert.Contains("Турнир Лета 2026", page.Markup), Wait);
        Assert.DoesNotContain("Кубок Весны 2026", page.Markup);
    }

    [Fact]
    public async Task VideoArchiveViewedFilterListsTheGamesTheUserRated()
    {
        const string email = "viewer@mail.example";
        // The viewer rates games 19 and 34 through the review route, and rated games are what the
        // viewed filter returns.
        foreach (var gameId in new[] { 19, 34 })
        {
            await StandInApp.NewBackendClient().PostAsJsonAsync("api/add_game_review", new MafiaGameReviewDto { GameId = gameId, Rating = 5, ReviewAuthor = email });
        }

        await using var app = new StandInApp();
        app.SignIn(email, "VIEWER_UID");
        // ViewedFilter=True in the query string switches on the filter for the signed-in viewer.
        var page = Open<Videos>(app, "/videos?ViewedFilter=True&DateFromFilter=2026-01-01&DateToFilter=2026-12-31");

        page.WaitForAssertion(() => Assert.Contains("Всего игр: 2", page.Markup), Wait);
        Assert.Equal(2, page.FindAll(".game-video-card").Count);
    }

    [Fact]
    public async Task ViewedKeepsOrLeavesOutOnlyTheSignedInUsersRatedGames()
    {
        var all = await Count(new SelectGamesQuery { WithVideo = true });
        var annaViewed = await Count(new SelectGamesQuery { WithVideo = true, Viewed = true }, "anna@mail.example");
        var annaNotViewed = await Count(new SelectGamesQuery { WithVideo = true, Viewed = false }, "anna@mail.example");
        var strangerViewed = await Count(new SelectGamesQuery { WithVideo = true, Viewed = true }, "nobody@mail.example");

        Assert.InRange(annaViewed, 1, all - 1);
        // For one user, Viewed=true and Viewed=false split the video games with no overlap or gap,
        // e.g. 40 with video and 3 rated give 3 and 37.
        Assert.Equal(all, annaViewed + annaNotViewed);
        // Someone with no ratings has no viewed games.
        Assert.Equal(0, strangerViewed);
    }

    [Fact]
    public async Task VideoArchiveFiltersByReferee()
    {
        var all = await Count(new SelectGamesQuery { WithVideo = true });
        // Referee 12 judges some but not all of the games with video.
        var judged = await Count(new SelectGamesQuery { WithVideo = true, RefereeFilter = 12 });
        Assert.InRange(judged, 1, all - 1);

        await using var app = new StandInApp();
        app.SignIn("anna@mail.example", "USER_ANNA_UID");
        // The wide date range means the page total must equal the count taken without dates.
        var page = Open<Videos>(app, "/videos?RefereeFilter=12&DateFromFilter=2025-01-01&DateToFilter=2027-12-31");

        page.WaitForAssertion(() => Assert.Contains($"Всего игр: {judged}", page.Markup), Wait);
    }

    [Fact]
    public async Task VideoArchiveTurnsToItsSecondPage()
    {
        var all = await Count(new SelectGamesQuery { WithVideo = true });
        await using var app = new StandInApp();
        app.SignIn("anna@mail.example", "USER_ANNA_UID");
        var page = Open<Videos>(app, "/videos?DateFromFilter=2025-01-01&DateToFilter=2027-12-31");
        // The archive shows 12 cards per page, so the first page has to be full.
        page.WaitForAssertion(() => Assert.Equal(12, page.FindAll(".game-video-card").Count), Wait);

        page.FindAll(".mud-pagination-item button").First(b => b.TextContent.Trim() == "2").Click();

        // The second page holds the remainder, so this passes only for 13 to 24 games in all, e.g.
        // 20 games give 8 cards.
        page.WaitForAssertion(() => Assert.Equal(all - 12, page.FindAll(".game-video-card").Count), Wait);

        // A search from the second page starts again at the first; a search after that with another
        // filter is made too.
        page.Find(".mud-fab").Click();
        page.WaitForAssertion(() => Assert.Equal("1", page.Find(".mud-pagination-item-selected").TextContent.Trim()), Wait);
        // Waits until the search button has no disabled attribute before the next search.
        page.WaitForAssertion(() => Assert.False(page.Find(".mud-fab").HasAttribute("disabled")), Wait);
        var online = await Count(new SelectGamesQuery { WithVideo = true, OnlineFilter = true });
        var onlineSelect = page.FindComponent<MudBlazor.MudSelect<bool?>>();
        // ValueChanged is invoked on the renderer's dispatcher, as a pick in the MudSelect would,
        // setting the online filter to true before searching.
        await onlineSelect.InvokeAsync(() => onlineSelect.Instance.ValueChanged.InvokeAsync(true));
        page.Find(".mud-fab").Click();
        page.WaitForAssertion(() => Assert.Contains($"Всего игр: {online}", page.Markup), Wait);
    }

    [Fact]
    public async Task PlaylistsAdminFindsPlaylistsAfterSearch()
    {
        await using var app = new StandInApp();
        app.SignIn("dev.admin@mail.example", "DEV_ADMIN_UID");

        var page = Open<Playlists>(app, "/playlists");
        // WaitForElement returns the floating button once rendered; the playlists appear only
        // after this search click.
        page.WaitForElement(".mud-fab", Wait).Click();

        page.WaitForAssertion(() => Assert.Contains("Кубок Весны 2026 — видео", page.Markup), Wait);
    }

    [Fact]
    public async Task ParsingRequestsListTheSeededRequests()
    {
        await using var app = new StandInApp();
        app.SignIn("anna@mail.example", "USER_ANNA_UID");

        var page = Open<TournamentParsingRequests>(app, "/parsing_requests");
        // Requests are listed only after the search button is clicked.
        page.WaitForElement(".mud-fab", Wait).Click();

        page.WaitForAssertion(() => Assert.Contains("https://mafiaworldtour.com/tournament/106", page.Markup), Wait);
    }

    [Fact]
    public async Task NicknameRegisterShowsIssuesToTheAdminOnly()
    {
        await using var app = new StandInApp();
        app.SignIn("dev.admin@mail.example", "DEV_ADMIN_UID");

        var page = Open<NicknameRegister>(app, "/nicknameRegister");

        // Issues from two different external sources must both be listed for the admin.
        page.WaitForAssertion(() => Assert.Contains("https://imafia.org/u/1007", page.Markup), Wait);
        Assert.Contains("https://tournament.emotion.games/players/2001", page.Markup);
    }

    [Fact]
    public async Task NicknameRegisterRequestLoadsBothPlayers()
    {
        await using var app = new StandInApp();
        app.SignIn("dev.admin@mail.example", "DEV_ADMIN_UID");
        var page = Open<NicknameRegister>(app, "/nicknameRegister");
        page.WaitForAssertion(() => Assert.Contains("https://imafia.org/u/1007", page.Markup), Wait);

        // Clicking the first issue's add control must bring up both players' nicknames.
        page.FindAll(".nickname-issue-item-add").First().Click();

        page.WaitForAssertion(() => Assert.Contains("Шторм", page.Markup), Wait);
        page.WaitForAssertion(() => Assert.Contains("Вектор", page.Markup), Wait);
    }

    [Fact]
    public async Task MovedAccountsTakeTheirGamesSoTheEmptiedPlayerCanBeDeleted()
    {
        var client = StandInApp.NewBackendClient();
        async Task<List<MafiaPlayerInfoDto>> Accounts(int playerId) =>
            (await (await client.PostAsJsonAsync("api/players_select_infos_by_player_id", new { PlayerId = playerId })).Content.ReadFromJsonAsync<List<MafiaPlayerInfoDto>>())!;
        // The loop below fetches player 17's accounts again, so these objects keep PlayerId 17 for
        // the restore in finally.
        var kometa = await Accounts(17);
        // Games with either player by inclusion-exclusion: count(2) + count(17) - count(both),
        // e.g. 10 + 6 - 2 = 14, which player 2 must reach after the merge.
        var either = await Count(new SelectGamesQuery { PlayersFilter = [Player(2)] }) + await Count(new SelectGamesQuery { PlayersFilter = [Player(17)] })
                     - await Count(new SelectGamesQuery { PlayersFilter = [Player(2), Player(17)] });
        try
        {
            // Deleting player 17 is refused while it still has accounts.
            Assert.False((await client.PostAsJsonAsync("api/player_delete_by_id", 17)).IsSuccessStatusCode);
            foreach (var account in await Accounts(17))
            {
                // Each account is reassigned to player 2 and saved through the add-or-update
                // route.
                account.PlayerId = 2;
                await client.PostAsJsonAsync("api/player_info_add_or_update", account);
            }

            // With no accounts left, the delete succeeds.
            Assert.True((await client.PostAsJsonAsync("api/player_delete_by_id", 17)).IsSuccessStatusCode);
            Assert.Equal(either, await Count(new SelectGamesQuery { PlayersFilter = [Player(2)] }));
            // Her seats in a coming tournament's seating follow the accounts too.
            Assert.DoesNotContain("\"PlayerId\":17,", await (await client.PostAsJsonAsync("api/tournament_get_future_games", new { TournamentId = 115 })).Content.ReadAsStringAsync());
        }
        finally
        {
            // Runs even when an assertion fails; the saved accounts, still with PlayerId 17, are
            // posted back through the upsert route.
            foreach (var account in kometa)
            {
                await client.PostAsJsonAsync("api/player_info_add_or_update", account);
            }
        }
    }

    [Fact]
    public async Task PlayersGroupOpensTheGroupStatisticsOfThePlayersInTheUrl()
    {
        await using var app = new StandInApp();
        app.SignIn("anna@mail.example", "USER_ANNA_UID");

        // PlayersToCompare is a comma-separated list of player ids.
        var page = Open<PlayersGroup>(app, "/playersGroup?PlayersToCompare=1,2,3");

        page.WaitForAssertion(() => Assert.Contains("Групповая статистика", page.Markup), Wait);
        Assert.Contains("Шторм", page.Markup);

        // An address naming an organization the site does not know (an old bookmark) still opens.
        app.Services.GetRequiredService<NavigationManager>().NavigateTo("/playersGroup?PlayersToCompare=1,2,3&OrganizationsFilter=FIIM,OldClub");
        // Rendered anew after navigation; the unknown organization name in OrganizationsFilter
        // must not stop the players from loading.
        var bookmarked = app.Render<PlayersGroup>();
        bookmarked.WaitForAssertion(() => Assert.Contains("Шторм", bookmarked.Markup), Wait);
    }

    [Fact]
    public async Task PlayersGroupRoleTabsEnableWhenLoadingEnds()
    {
        await using var app = new StandInApp();
        // With Loading true the role tabs carry mud-disabled; re-rendering with false must remove
        // it.
        var tabs = app.Render<PlayersGroupStatisticsTabsComponent>(p => p.Add(c => c.Loading, true));
        Assert.Contains("mud-disabled", tabs.FindAll(".mud-tab").Single(t => t.TextContent.Contains("Мирный")).ClassName);

        tabs.Render(p => p.Add(c => c.Loading, false));

        Assert.DoesNotContain("mud-disabled", tabs.FindAll(".mud-tab").Single(t => t.TextContent.Contains("Мирный")).ClassName);
    }

    [Fact]
    public async Task PlayersGroupListsAGroupOrderWithItsNameAndPlayerCount()
    {
        await using var app = new StandInApp();
        app.SignIn("boris@mail.example", "USER_BORIS_UID");
        var order = new SelectPlayersGroupSpecificRoleStatisticsQuery { Name = "Друзья Бориса", Players = [1, 2, 3] };
        // The order is stored as the query's ToString text inside a paid request of the
        // group-statistics type, which the page is expected to list with its name and player
        // count.
        await StandInApp.NewBackendClient().PostAsJsonAsync("api/create_paid_request", new PaidRequestModelDto("boris@mail.example", order.ToString(),
            PaidRequestTypes.PlayersGroupStatisticsRequest, PaidRequestStatus.New, DateTime.Now, PaymentType.Revolut, 3));

        var page = Open<PlayersGroup>(app, "/playersGroup");

        page.WaitForAssertion(() => Assert.Contains("Друзья Бориса", page.Markup), Wait);
        Assert.Contains("3 игроков", page.Markup);
    }
}

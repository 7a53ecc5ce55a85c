using System.Net.Http.Json;
using Bunit;
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.PaidRequests;
using CalnoLix.Models.Queries;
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
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

    private static IRenderedComponent<TPage> Open<TPage>(StandInApp app, string url, Action<ComponentParameterCollectionBuilder<TPage>>? parameters = null) where TPage : IComponent
    {
        app.Render<MudBlazor.MudPopoverProvider>();
        app.Services.GetRequiredService<NavigationManager>().NavigateTo(url);
        return app.Render<TPage>(parameters);
    }

    private static async Task<int> Count(SelectGamesQuery query)
    {
        var response = await StandInApp.NewBackendClient().PostAsJsonAsync("api/games_select_count_by_filter", query);
        return await response.Content.ReadFromJsonAsync<int>();
    }

    private static PlayerFilterDto Player(int id, params MafiaRolesEnum[] roles) =>
        new() { PlayerInfo = new MafiaPlayerInfoDto { PlayerId = id }, Roles = roles };

    [Fact]
    public async Task GamesSearchShowsThePlayersGamesAndTheirCount()
    {
        await using var app = new StandInApp();
        app.SignIn("anna@mail.example", "USER_ANNA_UID");
        var expected = await Count(new SelectGamesQuery { PlayersFilter = [Player(1)] });

        var page = Open<GamesComponentDesktopXlAndXxl>(app, "/games?Player1Id=1", p => p.Add(x => x.CurrentUserEmail, "anna@mail.example"));

        page.WaitForAssertion(() => Assert.Contains($"Найдено игр: {expected}", page.Markup), Wait);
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

        Assert.All(new[] { asSheriff, inFiim, withVideo, twoPlayers }, n => Assert.InRange(n, 1, all - 1));
    }

    [Fact]
    public async Task GameVideoPageShowsTheParticipantsAndTheRating()
    {
        await using var app = new StandInApp();
        app.SignIn("anna@mail.example", "USER_ANNA_UID");

        var page = Open<GameVideo>(app, "/gameVideo?gameVideoId=1");

        page.WaitForAssertion(() => Assert.Contains("Кубок Весны 2026. Стол 1. Игра 1.", page.Markup), Wait);
        page.WaitForAssertion(() => Assert.Contains("(2 оценки)", page.Markup), Wait);
        Assert.Contains("Граф", page.Markup);
    }

    [Fact]
    public async Task VideoArchiveFiltersByTournament()
    {
        await using var app = new StandInApp();
        app.SignIn("anna@mail.example", "USER_ANNA_UID");

        var page = Open<Videos>(app, "/videos?TournamentId=102&DateFromFilter=2026-01-01&DateToFilter=2026-12-31");

        page.WaitForAssertion(() => Assert.Contains("Турнир Лета 2026", page.Markup), Wait);
        Assert.DoesNotContain("Кубок Весны 2026", page.Markup);
    }

    [Fact]
    public async Task PlaylistsAdminFindsPlaylistsAfterSearch()
    {
        await using var app = new StandInApp();
        app.SignIn("dev.admin@mail.example", "DEV_ADMIN_UID");

        var page = Open<Playlists>(app, "/playlists");
        page.WaitForElement(".mud-fab", Wait).Click();

        page.WaitForAssertion(() => Assert.Contains("Кубок Весны 2026 — видео", page.Markup), Wait);
    }

    [Fact]
    public async Task ParsingRequestsListTheSeededRequests()
    {
        await using var app = new StandInApp();
        app.SignIn("anna@mail.example", "USER_ANNA_UID");

        var page = Open<TournamentParsingRequests>(app, "/parsing_requests");
        page.WaitForElement(".mud-fab", Wait).Click();

        page.WaitForAssertion(() => Assert.Contains("https://mafiaworldtour.com/tournament/106", page.Markup), Wait);
    }

    [Fact]
    public async Task NicknameRegisterShowsIssuesToTheAdminOnly()
    {
        await using var app = new StandInApp();
        app.SignIn("dev.admin@mail.example", "DEV_ADMIN_UID");

        var page = Open<NicknameRegister>(app, "/nicknameRegister");

        page.WaitForAssertion(() => Assert.Contains("https://imafia.org/player/9003", page.Markup), Wait);
        Assert.Contains("https://emotion.games/player/2001", page.Markup);
    }

    [Fact]
    public async Task PlayersGroupOpensTheGroupStatisticsOfThePlayersInTheUrl()
    {
        await using var app = new StandInApp();
        app.SignIn("anna@mail.example", "USER_ANNA_UID");

        var page = Open<PlayersGroup>(app, "/playersGroup?PlayersToCompare=1,2,3");

        page.WaitForAssertion(() => Assert.Contains("Групповая статистика", page.Markup), Wait);
        Assert.Contains("Шторм", page.Markup);
    }

    [Fact]
    public async Task PlayersGroupRoleTabsEnableWhenLoadingEnds()
    {
        await using var app = new StandInApp();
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
        await StandInApp.NewBackendClient().PostAsJsonAsync("api/create_paid_request", new PaidRequestModelDto("boris@mail.example", order.ToString(),
            PaidRequestTypes.PlayersGroupStatisticsRequest, PaidRequestStatus.New, DateTime.Now, PaymentType.Revolut, 3));

        var page = Open<PlayersGroup>(app, "/playersGroup");

        page.WaitForAssertion(() => Assert.Contains("Друзья Бориса", page.Markup), Wait);
        Assert.Contains("3 игроков", page.Markup);
    }
}

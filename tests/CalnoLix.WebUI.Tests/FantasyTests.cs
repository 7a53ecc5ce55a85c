/*
 * Checks the fantasy-league pages and the fantasy api routes of StandInApp. Page tests render with
 * bUnit and wait on the markup. Sign-in goes through SignedInAs, which answers the page's
 * localStorage lookups through bUnit's JS interop rather than calling app.SignIn. The last two
 * tests post commands and queries straight to the backend client and check status codes and point
 * sums.
 */
using System.Net;
using System.Net.Http.Json;
using Bunit;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using CalnoLix.Models.Commands;
using CalnoLix.Models.DTOs.Fantasy;
using CalnoLix.Models.Queries.Elo;
using CalnoLix.Models.Queries.Fantasy;
using CalnoLix.WebUI.Components.AltFantasy;
using CalnoLix.WebUI.Pages;

namespace CalnoLix.WebUI.Tests;

public class FantasyTests
{
    /// <summary>
    /// Poll limit for WaitForAssertion, since the pages fill in after asynchronous loads.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

    /// <summary>The page signs in whoever localStorage names, as the running app does.</summary>
    private static StandInApp SignedInAs(string uid, string email)
    {
        var app = new StandInApp();
        // bUnit matches each Setup by identifier and argument, so the "uid" and "email" lookups
        // return different values, each wrapped in double quotes.
        app.JSInterop.Setup<string>("localStorage.getItem", "uid").SetResult($"\"{uid}\"");
        app.JSInterop.Setup<string>("localStorage.getItem", "email").SetResult($"\"{email}\"");
        // The caller owns the returned app and disposes it through await using.
        return app;
    }

    [Fact]
    public async Task LeaguesListShowsAGuestOnlyThePublicLeagues()
    {
        // No sign-in at all: a guest must see the public league but neither the hidden league nor
        // the edit action.
        await using var app = new StandInApp();
        var page = app.Render<FantasyLeaguesListPage>();
        page.WaitForAssertion(() => Assert.Contains("Фэнтези-лига осени 2026", page.Markup), Wait);
        Assert.DoesNotContain("Закрытая тестовая лига", page.Markup);
        Assert.DoesNotContain("Редактировать лигу", page.Markup);
    }

    [Fact]
    public async Task LeaguesListShowsTheAdminHiddenLeaguesWithEditAndDelete()
    {
        // The admin account sees the hidden league together with its edit and delete actions.
        await using var app = SignedInAs("DEV_ADMIN_UID", "dev.admin@mail.example");
        var page = app.Render<FantasyLeaguesListPage>();
        page.WaitForAssertion(() => Assert.Contains("Закрытая тестовая лига", page.Markup), Wait);
        Assert.Contains("Удалить лигу", page.Markup);
    }

    [Fact]
    public async Task LeaguePageShowsAPaidLeagueWithItsRules()
    {
        await using var app = new StandInApp();
        // The WebAssembly host registers the app's configuration, which the payment flows take.
        app.Services.AddSingleton<IConfiguration>(new ConfigurationBuilder().Build());
        var nav = app.Services.GetRequiredService<NavigationManager>();
        // GetUriWithQueryParameter adds leagueId=3 to the current address, which the page reads as
        // its league; league 3 is the paid league that refuses registration in the test below.
        nav.NavigateTo(nav.GetUriWithQueryParameter("leagueId", 3));
        var page = app.Render<FantasyLeaguePage>();
        page.WaitForAssertion(() => Assert.Contains("Правила лиги", page.Markup), Wait);
        // The fee, the slot count and a multiplier from the league's rules all have to appear in
        // the markup.
        Assert.Contains("Взнос за команду: 10 €", page.Markup);
        Assert.Contains("В команде 3 слота", page.Markup);
        Assert.Contains("×1.7", page.Markup);
    }

    [Fact]
    public async Task TeamPageLoadsTheOwnersTeamIntoItsSlots()
    {
        await using var app = SignedInAs("USER_BORIS_UID", "boris@mail.example");
        // Team 4 of league 2 is opened as its owner; the roster names appear only once the owner's
        // team has loaded into the slots.
        var page = app.Render<FantasyTeamPage>(p => p.Add(x => x.LeagueId, 2).Add(x => x.TeamId, 4));
        page.WaitForAssertion(() => Assert.Contains("Консильери Вито", page.Markup), Wait);
        Assert.Contains("Кинжал", page.Markup);
    }

    [Fact]
    public async Task TeamDetailsPageShowsTheRosterWithPointsFromTheGames()
    {
        await using var app = new StandInApp();
        app.Render<MudBlazor.MudPopoverProvider>();
        // Team details need no sign-in; team 1 of league 1 shows its roster and points.
        var page = app.Render<FantasyTeamDetailsPage>(p => p.Add(x => x.LeagueId, 1).Add(x => x.TeamId, 1));
        page.WaitForAssertion(() => Assert.Contains("Северный ветер", page.Markup), Wait);
        Assert.Contains("очков", page.Markup);
    }

    [Fact]
    public async Task AlternativeScreensRenderTheTestDataCards()
    {
        await using var app = new StandInApp();
        var alt = app.Render<AlternativeFantasyTeamPage>();
        alt.WaitForAssertion(() => Assert.Contains("Дон Фальконе", alt.Markup), Wait);
        Assert.Contains("coach-card", alt.Markup);
        // The dev page renders some markup, while AltFantasyPage renders empty markup.
        Assert.NotEmpty(app.Render<AlternativeFantasyTeamDevPage>().Markup.Trim());
        Assert.Empty(app.Render<AltFantasyPage>().Markup.Trim());
    }

    [Fact]
    public async Task StandInRefusesPaidRegistrationAndAPlayerInTwoSlots()
    {
        using var http = StandInApp.NewBackendClient();
        // Registering a team in league 3 is refused with 402 PaymentRequired.
        var paid = await http.PostAsJsonAsync("/api/fantasy_register_user_and_team",
            new FantasyRegisterUserAndTeamCommand { FantasyLeagueId = 3, UserEmail = "t1@mail.example", TeamName = "Платные" });
        Assert.Equal(HttpStatusCode.PaymentRequired, paid.StatusCode);

        // League 2 accepts the registration, and the reply body is the new team's id.
        var teamId = await (await http.PostAsJsonAsync("/api/fantasy_register_user_and_team",
            new FantasyRegisterUserAndTeamCommand { FantasyLeagueId = 2, UserEmail = "t1@mail.example", TeamName = "Тестовые" })).Content.ReadFromJsonAsync<int>();
        var players = await (await http.PostAsJsonAsync("/api/select_league_approved_players", new SelectLeagueApprovedPlayersQuery(2)))
            .Content.ReadFromJsonAsync<List<FantasyLeagueApprovedPlayerDto>>();
        // The first approved player allowed in slot 1 goes there; adding the same player again, in
        // slot 2, must return 400 BadRequest.
        var first = players!.First(p => p.PossibleSlot == 1);
        Assert.True((await http.PostAsJsonAsync("/api/fantasy_add_player_to_team",
            new FantasyAddPlayerToTeamCommand { TeamId = teamId, PlayerId = first.PlayerInfo.PlayerId, Slot = 1 })).IsSuccessStatusCode);
        var wrongSlot = await http.PostAsJsonAsync("/api/fantasy_add_player_to_team",
            new FantasyAddPlayerToTeamCommand { TeamId = teamId, PlayerId = first.PlayerInfo.PlayerId, Slot = 2 });
        Assert.Equal(HttpStatusCode.BadRequest, wrongSlot.StatusCode);
    }

    [Fact]
    public async Task TeamPointsAreTheSumOfItsMembersLogRecords()
    {
        using var http = StandInApp.NewBackendClient();
        // Reads team 1 of league 1, then the log records of its members by member id.
        var team = await (await http.PostAsJsonAsync("/api/fantasy_select_league_user_team", new SelectLeagueUserTeamQuery { LeagueId = 1, TeamId = 1 }))
            .Content.ReadFromJsonAsync<FantasyLeagueUserTeamDto>();
        var logs = await (await http.PostAsJsonAsync("/api/select_league_log_records", new SelectLeagueLogRecordsQuery(team!.Members.Select(m => m.Id).ToArray())))
            .Content.ReadFromJsonAsync<List<FantasyLeagueLogRecordDto>>();
        Assert.NotEmpty(logs!);
        // Sums hold at two levels: the team total equals the records' points, and each record's
        // points equal the CalculatePoints of its events.
        Assert.Equal(team.TotalPoints, logs!.Sum(l => l.Points));
        Assert.All(logs!, l => Assert.Equal(l.Points, l.Events.Sum(e => e.CalculatePoints())));
        // At least one record must earn artifact points above zero.
        Assert.Contains(logs!, l => l.CalculateArtifactPoints() > 0);
    }
}

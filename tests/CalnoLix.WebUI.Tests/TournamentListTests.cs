using System.Net.Http.Json;
using System.Text.Json;
using Bunit;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.Queries.Tournaments;
using CalnoLix.Models.QueryResults;
using CalnoLix.Utils;
using CalnoLix.WebUI.Components.TournamentsNew;
using CalnoLix.WebUI.Dialogs;
using CalnoLix.WebUI.Pages;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;

namespace CalnoLix.WebUI.Tests;

/// <summary>
/// The tournament lists (/tournaments, /tournaments_old, /calendar) and the tournament dialog
/// through the app's registrations and the stand-in (seed: upcoming tournaments 115-120).
/// </summary>
public class TournamentListTests
{
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

    /// <summary>
    /// Navigation happens before Render so the page sees the target address, with query values such
    /// as p=2 or Years=2027, from its first render.
    /// </summary>
    private static IRenderedComponent<TPage> Open<TPage>(StandInApp app, string url) where TPage : IComponent
    {
        app.Services.GetRequiredService<NavigationManager>().NavigateTo(url);
        return app.Render<TPage>();
    }

    /// <summary>
    /// Calls a backend function the way the app does, using a fresh client from the shared factory.
    /// A non-success status throws. A body of "null" still comes back as null despite the
    /// null-forgiving operator.
    /// </summary>
    private static async Task<T> Post<T>(string function, object body)
    {
        using var client = StandInApp.NewBackendClient();
        var response = await client.PostAsJsonAsync("api/" + function, body);
        response.EnsureSuccessStatusCode();
        return (await response.Content.ReadFromJsonAsync<T>())!;
    }

    /// <summary>
    /// Seeded tournaments in the default upcoming list (not ended yet, starting within six months),
    /// with at least the given members, counted from seed.json itself: the list moves with today.
    /// </summary>
    private static int SeedUpcoming(int minMembers = 0)
    {
        // Comment handling is set to skip, so comments in seed.json don't break parsing.
        using var seed = JsonDocument.Parse(File.ReadAllText(PlayerTests.SeedPath()), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip });
        // Only calendar days are compared. A tournament that ended yesterday is excluded. One
        // ending today counts even if it started long ago. One starting six months and one day
        // from now is excluded. With minMembers 20, a tournament with 19 members is dropped.
        return seed.RootElement.GetProperty("tournaments").EnumerateArray().Count(t => t.GetProperty("dateEnd").GetDateTime().Date >= DateTime.Today
            && t.GetProperty("date").GetDateTime().Date <= DateTime.Today.AddMonths(6) && t.GetProperty("membersCount").GetInt32() >= minMembers);
    }

    [Fact]
    public async Task TournamentsPageListsUpcomingTournamentsAndTheTwentyPlusFilterNarrowsThem()
    {
        await using var app = new StandInApp();

        var all = Open<TournamentsNew>(app, "/tournaments");
        // The page's found-count label must equal the count derived from the seed, so a change in
        // the date window shows up here.
        all.WaitForAssertion(() => Assert.Contains($"Найдено: {SeedUpcoming()}", all.Markup), Wait);
        Assert.Contains("Лига Осени 2027", all.Markup);

        // Under p=2 the expected count uses a minimum of 20 members, matching the twenty-plus
        // filter the test name describes.
        var big = Open<TournamentsNew>(app, "/tournaments?p=2");
        big.WaitForAssertion(() => Assert.Contains($"Найдено: {SeedUpcoming(20)}", big.Markup), Wait);
        Assert.Contains("Чемпионат Тбилиси 2027", big.Markup);
        Assert.DoesNotContain("Лига Осени 2027", big.Markup);

        // A past-period preset stays the only past filter after a trip to the future mode and back.
        var pills = Open<TournamentsNewDesktop>(app, "/tournaments");
        // Picks the first pill whose trimmed text matches exactly. First throws if no pill has
        // that text.
        void Click(string text) => pills.FindAll("button.tcf-pill").First(b => b.TextContent.Trim() == text).Click();
        // The pills appear only after loading, and clicking earlier would make First throw on an
        // empty list.
        pills.WaitForAssertion(() => Assert.NotEmpty(pills.FindAll("button.tcf-pill")), Wait);
        foreach (var text in new[] { "Прошлые", "Посл. неделя", "Будущие", "Прошлые" }) Click(text);
        // The "Все" pill is left out of the comparison. The remaining active pills must be exactly
        // these two, in markup order.
        Assert.Equal(["Прошлые", "Посл. неделя"], pills.FindAll("button.tcf-pill--active").Select(b => b.TextContent.Trim()).Where(t => t != "Все"));
    }

    [Fact]
    public async Task OldTournamentsPageFiltersByYearAndOrganizationFromTheAddress()
    {
        await using var app = new StandInApp();

        // MudBlazor popovers used by the page need a provider already in the render tree.
        app.Render<MudPopoverProvider>();
        var page = Open<Tournaments>(app, "/tournaments_old?Years=2027&Orgs=1");

        page.WaitForAssertion(() => Assert.Contains("Чемпионат Тбилиси 2027", page.Markup), Wait);
        Assert.Contains("Онлайн-кубок iMafia 2027", page.Markup);
        Assert.DoesNotContain("Кубок Киева 2027", page.Markup);
        Assert.DoesNotContain("Кубок Весны 2026", page.Markup);
    }

    [Fact]
    public async Task CalendarPutsTheSeededTournamentsOnTheYearPlanner()
    {
        await using var app = new StandInApp();
        // Radzen's scheduler measures itself through its script.
        app.JSInterop.Setup<Radzen.Blazor.Rendering.Rect>("Radzen.createResizable", _ => true)
            .SetResult(new Radzen.Blazor.Rendering.Rect { Width = 1200, Height = 900 });

        app.Render<MudPopoverProvider>();
        var page = Open<TournamentsCalendar>(app, "/calendar");

        page.WaitForAssertion(() => Assert.Contains("Кубок Киева 2027", page.Markup), Wait);
        Assert.Contains("rz-scheduler", page.Markup);
    }

    [Fact]
    public async Task TournamentDialogShowsTheDatesPlaceAndLinkOfTheTournament()
    {
        await using var app = new StandInApp();
        var tournament = await Post<MafiaTournamentDto>("tournaments_get_by_id", 119);
        var provider = app.Render<MudDialogProvider>();

        // ShowAsync is invoked through the renderer's dispatcher so the dialog provider can render
        // the new dialog.
        await provider.InvokeAsync(() => app.Services.GetRequiredService<IDialogService>().ShowAsync<TournamentViewDialog>(
            tournament.Name, new DialogParameters<TournamentViewDialog> { { d => d.Tournament, tournament }, { d => d.LoggedIn, true } }));

        // The dialog must show start and end as day.month.year joined by an en dash.
        provider.WaitForAssertion(() => Assert.Contains("13.03.2027 – 15.03.2027", provider.Markup), Wait);
        Assert.Contains("Тбилиси", provider.Markup);
        Assert.Contains("/tournament?TournamentId=119", provider.Markup);
    }

    [Fact]
    public async Task MapRedrawsWhenTheCitiesChangeEvenIfTheirCountStaysTheSame()
    {
        await using var app = new StandInApp();
        // The map's eval calls get an explicit true instead of the loose-mode default.
        app.JSInterop.Setup<bool>("eval", _ => true).SetResult(true);
        var kyiv = new TournamentCityAggregateDto { CityCode = Cities.Kyiv, CityName = "Киев", TournamentCount = 1 };
        var odesa = new TournamentCityAggregateDto { CityCode = Cities.Odesa, CityName = "Одесса", TournamentCount = 1 };

        var map = app.Render<TournamentsNewMap>(p => p.Add(m => m.CityAggregates, [kyiv]));
        map.Render(p => p.Add(m => m.CityAggregates, [odesa]));

        // Both city lists have one element, so two updateData calls prove the map compares the
        // cities themselves and not only their count.
        map.WaitForAssertion(() => Assert.Equal(2, app.JSInterop.Invocations["tournamentsMap.updateData"].Count), Wait);
    }

    [Fact]
    public async Task OnlineRegionAndCityAggregatesCountTheOnlineTournamentsApart()
    {
        // These posts need no bUnit context; they go straight to the static backend factory.
        var online = await Post<List<MafiaTournamentDto>>("select_city_tournaments", new SelectCityTournamentsQuery { Regions = [Regions.Online] });
        var aggregates = await Post<SelectTournamentCityAggregatesQueryResult>("select_tournament_city_aggregates", new SelectTournamentCityAggregatesQuery());

        Assert.NotEmpty(online);
        Assert.All(online, t => Assert.False(t.Offline));
        var onlineBubble = Assert.Single(aggregates.Aggregates, a => a.IsOnline);
        Assert.Equal(online.Count, onlineBubble.TournamentCount);
        // No regular city bubble may carry the online city code, so online tournaments are not
        // counted twice.
        Assert.DoesNotContain(aggregates.Aggregates, a => !a.IsOnline && a.CityCode == Cities.Online);
    }

    [Fact]
    public async Task WeekTournamentsAreThoseOverlappingTheWeekNotOnlyStartingInIt()
    {
        var week = await Post<List<MafiaTournamentDto>>("select_actual_week_tournaments",
            new SelectActualWeekTournamentsQuery(new DateTime(2026, 12, 15), new DateTime(2026, 12, 21)));

        // Exactly one seeded tournament must be returned for this fixed week, and it must be
        // tournament 114.
        Assert.Equal([114], week.Select(t => t.Id));
    }

    [Fact]
    public async Task CancellingATournamentIsKeptUntilItIsSwitchedBack()
    {
        // ContinueWith discards any exception from the post or from reading its body, so only the
        // later reads decide the test.
        await Post<object?>("tournaments_set_canceled_by_id", new MafiaTournamentDto { Id = 117, Canceled = true, HardCanceled = true }).ContinueWith(_ => 0);
        var cancelled = await Post<MafiaTournamentDto>("tournaments_get_by_id", 117);
        // Restores the flag before asserting, so other tests sharing the backend see the seed
        // state again.
        await Post<object?>("tournaments_set_canceled_by_id", new MafiaTournamentDto { Id = 117, Canceled = false, HardCanceled = false }).ContinueWith(_ => 0);

        Assert.True(cancelled.Canceled);
        Assert.False((await Post<MafiaTournamentDto>("tournaments_get_by_id", 117)).Canceled);
    }
}

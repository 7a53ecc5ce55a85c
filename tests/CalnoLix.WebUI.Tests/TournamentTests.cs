/*
 * Drives the tournament pages inside a StandInApp and checks them against the in-process backend's
 * data. Open hosts the page next to popover and dialog providers in one fragment and returns that
 * fragment, so Find and Markup also reach the dialogs and popovers the page opens. Most UI tests
 * first sign in a seeded user through local storage, and some steer a MudAutocomplete by calling
 * its SearchFunc and ValueChanged directly instead of typing. The API-only tests at the end check
 * the counts, closed-table invariants and admin permission the pages depend on.
 */
using System.Net.Http.Json;
using Bunit;
using CalnoLix.Models.Commands;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.Base;
using CalnoLix.Models.DTOs.PaidRequests;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Models.DTOs.TournamentSummary;
using CalnoLix.Models.Queries.Tournaments;
using CalnoLix.Models.QueryResults;
using CalnoLix.WebUI.Components.TournamentPromo;
using CalnoLix.WebUI.Pages;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.DependencyInjection;
using MudBlazor;

namespace CalnoLix.WebUI.Tests;

/// <summary>
/// The tournament pages (/tournament, /tournamentPromo, /ignore-tournament-places, /orgStatistics)
/// through the app's registrations and the stand-in.
/// </summary>
public class TournamentTests
{
    /// <summary>
    /// Upper limit for every WaitForAssertion and WaitForComponent here.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

    /// <summary>Opens a page at an address, with the popover and dialog hosts the layout gives it.</summary>
    private static IRenderedComponent<IComponent> Open<TPage>(StandInApp app, string url) where TPage : IComponent
    {
        // Navigation happens before rendering so the page reads its query parameters on its first
        // render.
        app.Services.GetRequiredService<NavigationManager>().NavigateTo(url);
        // The sequence numbers 0 to 2 only need to be distinct and fixed within this builder.
        return app.Render(b =>
        {
            b.OpenComponent<MudBlazor.MudPopoverProvider>(0);
            b.CloseComponent();
            b.OpenComponent<MudBlazor.MudDialogProvider>(1);
            b.CloseComponent();
            b.OpenComponent<TPage>(2);
            b.CloseComponent();
        });
    }

    [Fact]
    public async Task TournamentPageShowsTheResultsCountedFromTheSeededGames()
    {
        await using var app = new StandInApp();
        app.SignIn("anna@mail.example", "USER_ANNA_UID");
        // The expected winner is read from the API, so the test follows the same summary the page
        // shows.
        var summary = await Post<GetTournamentSummaryQueryResult>("get_tournament_summary", new GetTournamentSummaryQuery(102));
        var winner = summary.Summary.Places[0];

        var page = Open<TournamentSummary>(app, "/tournament?TournamentId=102");

        page.WaitForAssertion(() => Assert.Contains("Итоговые места", page.Markup), Wait);
        Assert.Contains("Турнир Лета 2026", page.Markup);
        Assert.Contains(winner.Player.Name, page.Markup);
        // Value2 is printed with three decimals in the invariant culture and must appear in that
        // form on the page.
        Assert.Contains(winner.Value2.ToString("F3", System.Globalization.CultureInfo.InvariantCulture), page.Markup);
    }

    [Fact]
    public async Task TournamentHeaderNamesTheCityAndOrganizationAsTheSiteDoesElsewhere()
    {
        await using var app = new StandInApp();
        app.SignIn("anna@mail.example", "USER_ANNA_UID");

        var page = Open<TournamentSummary>(app, "/tournament?TournamentId=103");

        page.WaitForAssertion(() => Assert.Contains("Лига Осени 2026", page.Markup), Wait);
        var header = page.Find(".ts-header-meta").TextContent;
        Assert.Contains("Одесса", header);
        // The header must carry the organization's short name and not its long one.
        Assert.Contains("EG", header);
        Assert.DoesNotContain("EmotionGames", header);
    }

    [Fact]
    public async Task PreviewShowsTheParticipantsWithTheEloTheEloTabShowsForTheChosenRating()
    {
        await using var app = new StandInApp();
        app.SignIn("anna@mail.example", "USER_ANNA_UID");
        var page = Open<TournamentSummary>(app, "/tournament?TournamentId=108&tab=Preview");

        // The click sits inside WaitForAssertion so it is retried until the rating toggle has
        // rendered; while the button is missing, First throws and the attempt counts as failed.
        page.WaitForAssertion(() => page.FindAll(".mud-toggle-item").First(b => b.TextContent.Trim() == "2026").Click(), Wait);

        // The Elo tab shows Дюна at 1013.71 before this tournament in the 2026 rating.
        page.WaitForAssertion(() => Assert.Contains(1013.71m.ToString("F1"), page.Markup), Wait);
        // Every participant must have an Elo value rather than a dash.
        Assert.All(page.FindAll(".ts-col-elo"), elo => Assert.NotEqual("—", elo.TextContent.Trim()));
    }

    [Fact]
    public async Task ASubscriberOnlyTabShowsTheSubscribePromptToAPlainUser()
    {
        await using var app = new StandInApp();
        app.SignIn("anna@mail.example", "USER_ANNA_UID");

        var page = Open<TournamentSummary>(app, "/tournament?TournamentId=101&tab=Calculator");

        // The tab is chosen through the address's tab parameter.
        page.WaitForAssertion(() => Assert.Contains("Оформить подписку", page.Markup), Wait);
    }

    [Fact]
    public async Task PromoOrderForAnUpcomingTournamentConfirmsItsRegisteredParticipants()
    {
        await using var app = new StandInApp();
        app.SignIn("anna@mail.example", "USER_ANNA_UID");

        var page = Open<TournamentPromo>(app, "/tournamentPromo?TournamentId=115");

        // The confirmed count comes from the participants the backend has registered for
        // tournament 115.
        page.WaitForAssertion(() => Assert.Contains("Сейчас подтверждено 18 человек", page.Markup), Wait);
    }

    [Fact]
    public async Task PromoOrderThroughTheDialogsTournamentSearchConfirmsTheParticipants()
    {
        await using var app = new StandInApp();
        app.SignIn("anna@mail.example", "USER_ANNA_UID");
        var page = Open<TournamentPromo>(app, "/tournamentPromo");
        // Retried until the order button exists and is enabled, then clicked once.
        page.WaitForAssertion(() => page.FindAll("button").First(b => b.TextContent.Contains("Заказать промо") && !b.HasAttribute("disabled")).Click(), Wait);

        var search = page.WaitForComponent<MudAutocomplete<MafiaTournamentDto>>(Wait);
        // The search is called directly with the tournament's name and its first hit is set as the
        // value, as if picked from the list.
        var found = await search.InvokeAsync(() => search.Instance.SearchFunc!("Турнир Лета 2026", CancellationToken.None));
        await search.InvokeAsync(() => search.Instance.ValueChanged.InvokeAsync(found.First()));

        // This message appears once the chosen tournament's participants are confirmed.
        page.WaitForAssertion(() => Assert.Contains("Можно переходить дальше", page.Markup), Wait);
    }

    [Fact]
    public async Task TheReadyPromoLinkOpensThePromo()
    {
        await using var app = new StandInApp();
        app.SignIn("anna@mail.example", "USER_ANNA_UID");
        var list = Open<TournamentPromo>(app, "/tournamentPromo");
        list.WaitForAssertion(() => Assert.Contains("Готовое промо для", list.Markup), Wait);
        // The href of the first ready-promo link is carried into a second app.
        var link = list.FindAll("a").First(a => a.TextContent.Contains("Готовое промо для")).GetAttribute("href")!;

        // A separate StandInApp has its own services and storage, so the link must work when
        // opened fresh, not through the list page's state.
        await using var viewer = new StandInApp();
        viewer.SignIn("anna@mail.example", "USER_ANNA_UID");
        var promo = Open<TournamentPromo>(viewer, link);

        promo.WaitForAssertion(() => Assert.Contains("Промо для Лига Осени 2027", promo.Markup), Wait);
    }

    [Fact]
    public async Task WideScreenPromoCardsDrawTheirIcons()
    {
        await using var app = new StandInApp();
        // The promo is fetched from the API and handed straight to the card component, so no page
        // is involved.
        var promo = await Post<MafiaTournamentPromoDto>("tournaments_get_promo_by_id", new MafiaTournamentPromoFilterDto { TournamentId = 115 });

        app.Render<MudPopoverProvider>();
        var cards = app.Render<IndividualStatisticsPromoComponent>(p => p.Add(c => c.MafiaTournamentPromo, promo));

        Assert.NotEmpty(cards.FindAll("svg.tournament-promo-text"));
        // Every path's d attribute must begin with M, the SVG moveto command, so each icon
        // actually has a shape.
        Assert.All(cards.FindAll("svg path"), path => Assert.StartsWith("M", path.GetAttribute("d")));
    }

    [Fact]
    public async Task IgnorePlacesPageListsTheSeededPlaceForTheAdmin()
    {
        await using var app = new StandInApp();
        app.SignIn("dev.admin@mail.example", "DEV_ADMIN_UID");

        var page = Open<IgnoreTournamentPlaces>(app, "/ignore-tournament-places");

        page.WaitForAssertion(() => Assert.Contains("Снялся по болезни", page.Markup), Wait);
    }

    [Fact]
    public async Task AnExcusedPlaceCreatedWithAProofFileServesTheUploadedBytesAtItsLink()
    {
        await using var app = new StandInApp();
        app.SignIn("dev.admin@mail.example", "DEV_ADMIN_UID");
        var page = Open<IgnoreTournamentPlaces>(app, "/ignore-tournament-places");
        page.WaitForAssertion(() => page.FindAll("button").First(b => b.TextContent.Contains("Добавить причину")).Click(), Wait);
        // Arbitrary bytes, compared byte for byte after the upload and download round trip.
        byte[] proof = [0x25, 0x50, 0x44, 0x46, 0x00, 0xff, 0x80];

        var tournament = page.WaitForComponent<MudAutocomplete<MafiaTournamentDto>>(Wait);
        var found = await tournament.InvokeAsync(() => tournament.Instance.SearchFunc!("Турнир Лета 2026", CancellationToken.None));
        await tournament.InvokeAsync(() => tournament.Instance.ValueChanged.InvokeAsync(found.First()));
        var player = page.FindComponent<MudAutocomplete<MafiaPlayerInfoDto>>();
        // An empty search term is passed and the first player returned is chosen.
        var players = await player.InvokeAsync(() => player.Instance.SearchFunc!(string.Empty, CancellationToken.None));
        await player.InvokeAsync(() => player.Instance.ValueChanged.InvokeAsync(players.First()));
        // UploadFiles feeds the InputFile as if a file had been picked; the name contains a space.
        page.FindComponent<InputFile>().UploadFiles(InputFileContent.CreateFromBinary(proof, "proof test.pdf"));
        // Create is clicked only once it is enabled, after the tournament, player and file are
        // set.
        page.WaitForAssertion(() => page.FindAll("button").First(b => b.TextContent.Trim() == "Создать" && !b.HasAttribute("disabled")).Click(), Wait);

        page.WaitForAssertion(() => Assert.Contains("proof test.pdf", page.Markup), Wait);
        var href = page.FindAll("a").First(a => a.GetAttribute("href")?.Contains("proof test.pdf") == true).GetAttribute("href")!;
        using var browser = StandInApp.NewBackendClient();
        // The link is fetched with a fresh backend client and must return exactly the uploaded
        // bytes.
        Assert.Equal(proof, await browser.GetByteArrayAsync(href));
    }

    [Fact]
    public async Task OrgStatisticsPageShowsTheFiguresOfTheAddressPeriod()
    {
        await using var app = new StandInApp();
        app.SignIn("anna@mail.example", "USER_ANNA_UID");

        // The organization filter and date range come from the query string in the page's own
        // parameter format.
        var page = Open<OrgStatistics>(app, "/orgStatistics?OrganizationsFilter=IMAF&DateRange=2026-01-01,2026-02-28");

        page.WaitForAssertion(() => Assert.Contains("уникальных игроков", page.Markup), Wait);
        // The period shows 3 for Kyiv in the city table, and Kharkiv must not appear at all.
        Assert.Contains("<td>Kyiv</td><td>3</td>", page.Markup);
        Assert.DoesNotContain("Kharkiv", page.Markup);
    }

    [Fact]
    public async Task OrgStatisticsCountOnlyTheGamesOfThePeriod()
    {
        var all = await Post<MafiaOrgStatisticsDto>("get_org_statistics_by_filter", new GetMafiaOrgStatisticsFilter { DateFrom = new DateTime(2026, 1, 1), DateTo = new DateTime(2026, 12, 31) });
        var spring = await Post<MafiaOrgStatisticsDto>("get_org_statistics_by_filter", new GetMafiaOrgStatisticsFilter { DateFrom = new DateTime(2026, 1, 1), DateTo = new DateTime(2026, 3, 31) });

        // The whole year holds 36 games and its first quarter 12; the quarter's per-city counts
        // must add up to its total.
        Assert.Equal(36, all.GamesCount);
        Assert.Equal(12, spring.GamesCount);
        Assert.Equal(spring.GamesCount, spring.GamesByCities.Sum(c => c.Data));
    }

    [Fact]
    public async Task ATournamentWithUnpublishedPlacesHasNoResultsButAClosedTableWithTheSamePoints()
    {
        var summary = await Post<GetTournamentSummaryQueryResult>("get_tournament_summary", new GetTournamentSummaryQuery(113));
        var table = await Post<List<ClosedTableTournamentPlaceDto>>("tournament_get_closed_table", new TournamentGetClosedTableQuery(113, true, false));

        // With its places unpublished the summary lists none, yet it still counts three games.
        Assert.Empty(summary.Summary.Places);
        Assert.Equal(3, summary.Summary.TotalGames);
        // Numbers run from 1 to the row count without gaps, and rows come in falling TotalPoints
        // order.
        Assert.Equal(Enumerable.Range(1, table.Count), table.Select(r => r.Number));
        Assert.True(table.SequenceEqual(table.OrderByDescending(r => r.TotalPoints)));
        Assert.All(table, r => Assert.Equal(r.GamesCount, r.Games.Count));
        // Each row's points must equal the sum of its games' points to three decimals.
        Assert.All(table, r => Assert.Equal(r.TotalPoints!.Value, r.Games.Sum(g => g.TotalPoints!.Value), 3));
    }

    [Fact]
    public async Task OnlyTheAdminMayAddAnExcusedPlace()
    {
        // The command is filled in completely, so the refusal below rests on the caller, not on a
        // missing field.
        var command = new CreateIgnoreTournamentPlaceCommand { TournamentId = 101, PlayerInfoId = 3, Reason = "test", FileName = "a.pdf", FileContent = [1] };

        using var plain = StandInApp.NewBackendClient();
        plain.DefaultRequestHeaders.Add("email", "anna@mail.example");
        var refused = await plain.PostAsJsonAsync("api/create_ignore_tournament_place", command);

        // A signed-in plain user gets 403 Forbidden.
        Assert.Equal(System.Net.HttpStatusCode.Forbidden, refused.StatusCode);
    }

    /// <summary>
    /// Sends with PostAsJsonAsync's default JSON options and no e-mail header, so these calls run
    /// without a user; reading is case-insensitive, and a non-success status throws.
    /// </summary>
    private static async Task<T> Post<T>(string function, object body)
    {
        using var client = StandInApp.NewBackendClient();
        var response = await client.PostAsJsonAsync("api/" + function, body);
        response.EnsureSuccessStatusCode();
        return (await response.Content.ReadFromJsonAsync<T>(CalnoLix.Models.Serialization.JsonSerializationOptions.CaseInsensitive))!;
    }
}

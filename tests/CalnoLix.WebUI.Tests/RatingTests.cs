/*
 * Drives the rating pages inside a StandInApp and checks their markup against what the in-process
 * backend returns for the same queries. Post fetches the expected data straight from the API, Open
 * points the NavigationManager at a page address before rendering, and WaitForAssertion retries
 * until the asynchronous loads land or Wait runs out. The last tests talk only to the API,
 * checking the ordering, region filtering and delete permission the pages rely on.
 */
using System.Net.Http.Json;
using Bunit;
using CalnoLix.Models;
using CalnoLix.Models.Commands;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.User;
using CalnoLix.Models.Queries.CustomTopRatings;
using CalnoLix.Models.Queries.Elo;
using CalnoLix.Models.QueryResults;
using CalnoLix.Utils;
using CalnoLix.WebUI.Components.Common;
using CalnoLix.WebUI.Pages;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;

namespace CalnoLix.WebUI.Tests;

/// <summary>
/// The rating pages (/eloTop, /eloTournament, /custom-top-ratings(/view), /memorial) through the
/// app's registrations and the stand-in.
/// </summary>
public class RatingTests
{
    /// <summary>
    /// Upper limit for each WaitForAssertion, since the pages load their data asynchronously from
    /// the backend.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

    /// <summary>
    /// Navigation comes first so the page reads its query string on its first render, and the
    /// popover provider is rendered before the page so MudBlazor popovers have a host; only the
    /// page is returned, so popover content is not in its markup.
    /// </summary>
    private static IRenderedComponent<TPage> Open<TPage>(StandInApp app, string url) where TPage : IComponent
    {
        app.Services.GetRequiredService<NavigationManager>().NavigateTo(url);
        app.Render<MudBlazor.MudPopoverProvider>();
        return app.Render<TPage>();
    }

    [Fact]
    public async Task EloTopListsThePlayersHighestRatingFirst()
    {
        await using var app = new StandInApp();
        // Offset 0 and count 10 match the first page of ten rows the page shows.
        var top = await Post<List<EloRatingByTournamentDto>>("get_elo_top", new GetEloTopQuery(MafiaEloType.AllTimeV2, null, null, 0, 10));

        var page = Open<EloTop>(app, "/eloTop");

        // Waiting for the tenth name ensures the whole first page has loaded before the positions
        // of the first two are compared.
        page.WaitForAssertion(() => Assert.Contains(top[9].PlayerInfo.Name, page.Markup), Wait);
        Assert.True(page.Markup.IndexOf(top[0].PlayerInfo.Name, StringComparison.Ordinal) < page.Markup.IndexOf(top[1].PlayerInfo.Name, StringComparison.Ordinal));
        // 18 is the total the backend's data holds for this rating.
        Assert.Contains("Всего игроков: 18", page.Markup);
    }

    [Fact]
    public async Task EloTopOpensOnTheSearchedPlayersPageWithTheRowHighlighted()
    {
        await using var app = new StandInApp();
        // Offset 11 with count 1 fetches exactly the twelfth player, whose id then goes into the
        // address.
        var twelfth = (await Post<List<EloRatingByTournamentDto>>("get_elo_top", new GetEloTopQuery(MafiaEloType.AllTimeV2, null, null, 11, 1)))[0];

        var page = Open<EloTop>(app, $"/eloTop?playerId={twelfth.PlayerInfo.PlayerId}");

        page.WaitForAssertion(() => Assert.Single(page.FindAll(".top-rating__row--highlighted")), Wait);
        Assert.Contains(twelfth.PlayerInfo.Name, page.Find(".top-rating__row--highlighted").TextContent);
        // The rank cell of the highlighted row must read 12, showing the page opened on the page
        // holding that player rather than on the first.
        Assert.Contains(">12<", page.Find(".top-rating__row--highlighted").InnerHtml);
    }

    [Fact]
    public async Task EloTopFormulaPopoverShowsTheCalloutAndTheWeightDescription()
    {
        await using var app = new StandInApp();
        app.Services.GetRequiredService<NavigationManager>().NavigateTo("/eloTop");
        // Rendered here instead of through Open because the test needs the provider's own
        // component to find the opened popover.
        var popovers = app.Render<MudBlazor.MudPopoverProvider>();
        var page = app.Render<EloTop>();

        // InvokeAsync runs the click on the renderer's dispatcher.
        await page.InvokeAsync(() => page.Find(".mobile-popover-trigger").Click());

        popovers.WaitForAssertion(() => Assert.NotEmpty(popovers.FindAll(".mud-popover-open .elo-top-hint-callout")), Wait);
        Assert.Contains("Как в целом считается ELO 2.0", popovers.Find(".mud-popover-open").TextContent);
    }

    [Fact]
    public async Task APlayerMissingFromTheChosenRegionGivesTheRegionsFirstPageAndSaysSo()
    {
        await using var app = new StandInApp();
        // The expected total comes from the backend, so the regional count is not hard-coded.
        var count = await Post<int>("get_elo_top_count", new GetEloTopCountQuery(MafiaEloType.AllTimeV2, Regions.Ukraine));

        // Player 1 plays outside Ukraine, so he has no rank in its rating.
        var page = Open<EloTop>(app, $"/eloTop?region={(int)Regions.Ukraine}&playerId=1");

        page.WaitForAssertion(() => Assert.Contains($"Всего игроков: {count}", page.Markup), Wait);
        // At most ten rows: the region's first page, since the searched player has no rank there.
        Assert.Equal(Math.Min(count, 10), page.FindAll(".top-rating__row").Count);
        // The message is read from the registered ISnackbar's ShownSnackbars, so no snackbar
        // provider needs rendering.
        Assert.Contains(app.Services.GetRequiredService<MudBlazor.ISnackbar>().ShownSnackbars, s => s.Message == "Игрок не найден");
    }

    [Fact]
    public async Task APlayerLinkedInTheProfileDialogShowsTheirTelegramOnEloTop()
    {
        await using var app = new StandInApp();
        // The leader of the all-time rating is the player the dialog links to the user.
        var leader = (await Post<List<EloRatingByTournamentDto>>("get_elo_top", new GetEloTopQuery(MafiaEloType.AllTimeV2, null, null, 0, 1)))[0].PlayerInfo;
        app.Render<MudBlazor.MudPopoverProvider>();
        var dialogs = app.Render<MudBlazor.MudDialogProvider>();
        // ShowAsync must run on the dispatcher; the dialog renders inside the dialogs provider, so
        // every later lookup goes through it.
        await dialogs.InvokeAsync(() => app.Services.GetRequiredService<MudBlazor.IDialogService>().ShowAsync<CustomizeCurrentUserThemeDialog>(null, new MudBlazor.DialogParameters
        {
            { "CurrentUser", new UserDto("USER_ANNA_UID", "anna@mail.example", UserRoles.User) },
            { "InitialSelectedPlayer", leader }
        }));

        // The link is edited only once Save has become enabled, i.e. once the dialog has finished
        // loading.
        dialogs.WaitForAssertion(() => Assert.False(SaveButton().HasAttribute("disabled")), Wait);
        await dialogs.InvokeAsync(() => dialogs.Find("input[placeholder='ссылка на тг']").Change("https://t.me/anna_link"));
        await dialogs.InvokeAsync(() => SaveButton().Click());
        // No dialog left means the save has completed; only then is EloTop rendered, so it reads
        // the saved link.
        dialogs.WaitForAssertion(() => Assert.Empty(dialogs.FindAll(".mud-dialog")), Wait);
        app.Services.GetRequiredService<NavigationManager>().NavigateTo("/eloTop");
        var page = app.Render<EloTop>();

        // The link must sit in the leader's own row, not anywhere else on the page.
        page.WaitForAssertion(() => Assert.NotNull(page.FindAll(".top-rating__row").Single(r => r.TextContent.Contains(leader.Name)).QuerySelector("a[href='https://t.me/anna_link']")), Wait);

        // A local function so each call looks the button up again in the current markup, as
        // re-renders replace the elements.
        AngleSharp.Dom.IElement SaveButton() => dialogs.FindAll("button").Single(b => b.TextContent.Contains("Сохранить"));
    }

    [Fact]
    public async Task EloTournamentShowsEveryParticipantsEloChange()
    {
        await using var app = new StandInApp();
        // A seeded user's e-mail and uid go into local storage before rendering, so the page
        // starts with a session.
        app.SignIn("anna@mail.example", "USER_ANNA_UID");

        var page = Open<EloTournament>(app, "/eloTournament?tournamentId=101&eloType=10");

        // The rows of the seeded table of tournament 101: its ten players, and its name taken from them.
        page.WaitForAssertion(() => Assert.Contains("Кубок Весны 2026", page.Markup), Wait);
        // One body row per participant of the tournament.
        Assert.Equal(10, page.FindAll("tbody tr").Count);
    }

    [Fact]
    public async Task CustomTopRatingsPageListsTheSavedRatings()
    {
        await using var app = new StandInApp();

        var page = Open<CustomTopRatingsPage>(app, "/custom-top-ratings");

        page.WaitForAssertion(() => Assert.Contains("ТОП-10 по винрейту за красных", page.Markup), Wait);
        Assert.Contains("ТОП-10 по количеству игр", page.Markup);
    }

    [Fact]
    public async Task ViewerWaitsForTheBuildAndShowsRowsCountedFromTheGames()
    {
        await using var app = new StandInApp();
        var query = new CustomTopRatingQuery
        {
            Template = CustomTopRatingTemplate.GamesPlayed, DateFrom = new DateTime(2026, 2, 1), DateTo = new DateTime(2026, 12, 31), TopN = 10, MinGames = 1
        };

        var page = Open<CustomTopRatingViewerPage>(app, PageRoutes.BuildCustomTopRatingViewUrl(query));

        // The table class marks that the page has finished waiting for the build and drawn the
        // rows.
        page.WaitForAssertion(() => Assert.Contains("custom-top-rating-table", page.Markup), Wait);
        // Posting the same query after the page has shown it returns a finished result, whose
        // first row must also be on the page.
        var games = await Post<CustomTopRatingQueryResult>("get_custom_top_rating", query);
        Assert.Equal(PendingQueryResult.PendingObjectStatus.Success, games.ObjectStatus);
        Assert.Contains(games.Rows[0].Player!.Name, page.Markup);
        // Opening the viewer also adds the query to the saved list, matched here by template and
        // start date.
        var list = await Post<SelectCustomTopRatingsQueryResult>("select_custom_top_ratings", new SelectCustomTopRatingsQuery());
        Assert.Contains(list.Items, i => i.Query!.Template == query.Template && i.Query.DateFrom == query.DateFrom);
    }

    [Fact]
    public async Task AnMmrRatingAsksAPlainUserToSubscribe()
    {
        await using var app = new StandInApp();
        var query = new CustomTopRatingQuery { Template = CustomTopRatingTemplate.HostMmrGained, DateFrom = new DateTime(2026, 1, 1), DateTo = new DateTime(2026, 6, 30) };

        var page = Open<CustomTopRatingViewerPage>(app, PageRoutes.BuildCustomTopRatingViewUrl(query));

        // No one is signed in here, and this template makes the viewer show the premium prompt.
        page.WaitForAssertion(() => Assert.Contains("Нужен премиум", page.Markup), Wait);
    }

    [Fact]
    public async Task MemorialShowsOnlyPlayersAwayForTwoYears()
    {
        await using var app = new StandInApp();

        var page = Open<MemorialData>(app, "/memorial");

        page.WaitForAssertion(() => Assert.Contains("Старый Лис", page.Markup), Wait);
        Assert.Contains("Тихий Дон", page.Markup);
        // The third name must be absent, as the test admits only players away for two years.
        Assert.DoesNotContain("Вернувшийся", page.Markup);
    }

    [Fact]
    public async Task ARegionalTopHoldsOnlyThatRegionsPlayersAndItsCountMatches()
    {
        // With a page of 50 the list must hold every regional row, so its length must equal the
        // count.
        var top = await Post<List<EloRatingByTournamentDto>>("get_elo_top", new GetEloTopQuery(MafiaEloType.AllTimeV2, Regions.Ukraine, null, 0, 50));
        var count = await Post<int>("get_elo_top_count", new GetEloTopCountQuery(MafiaEloType.AllTimeV2, Regions.Ukraine));

        Assert.Equal(count, top.Count);
        Assert.All(top, r => Assert.Equal(Regions.Ukraine, r.Region));
        // Rows must come in falling EloAfter order.
        Assert.Equal(top.OrderByDescending(r => r.EloAfter).Select(r => r.EloAfter), top.Select(r => r.EloAfter));
    }

    [Fact]
    public async Task AnotherEloTypeRanksThePlayersDifferently()
    {
        var allTime = await Post<List<EloRatingByTournamentDto>>("get_elo_top", new GetEloTopQuery(MafiaEloType.AllTimeV2, null, null, 0, 50));
        var season = await Post<List<EloRatingByTournamentDto>>("get_elo_top", new GetEloTopQuery(MafiaEloType.Year2026V2, null, null, 0, 50));

        Assert.NotEmpty(season);
        // Id sequences, not sets, are compared, so a different order alone is enough to pass.
        Assert.NotEqual(allTime.Select(r => r.PlayerInfo.PlayerId), season.Select(r => r.PlayerInfo.PlayerId));
    }

    [Fact]
    public async Task OnlyTheAuthorOrAnAdminMayDeleteASavedRating()
    {
        var query = new CustomTopRatingQuery { Template = CustomTopRatingTemplate.WinRate, DateFrom = new DateTime(2026, 3, 1), DateTo = new DateTime(2026, 9, 1), MinGames = 20 };
        // Building the rating with an e-mail header makes that user its author.
        await Post<CustomTopRatingQueryResult>("get_custom_top_rating", query, "anna@mail.example");

        Assert.False(await Post<bool>("delete_custom_top_rating_cache", new DeleteCustomTopRatingCacheCommand { Query = query }, "boris@mail.example"));
        Assert.True(await Post<bool>("delete_custom_top_rating_cache", new DeleteCustomTopRatingCacheCommand { Query = query }, "anna@mail.example"));
        // The third call returns false because the author's delete has already removed the rating.
        Assert.False(await Post<bool>("delete_custom_top_rating_cache", new DeleteCustomTopRatingCacheCommand { Query = query }, "anna@mail.example"));
    }

    /// <summary>
    /// Each call opens its own client, and the optional e-mail header tells the backend which user
    /// is calling; EnsureSuccessStatusCode throws on a non-success status, so a refusal fails the
    /// test instead of yielding a default, and the body is read case-insensitively and taken as
    /// non-null.
    /// </summary>
    private static async Task<T> Post<T>(string function, object body, string? email = null)
    {
        using var client = StandInApp.NewBackendClient();
        if (email is not null)
        {
            client.DefaultRequestHeaders.Add("email", email);
        }

        var response = await client.PostAsJsonAsync("api/" + function, body, CalnoLix.Models.Serialization.JsonSerializationOptions.CaseInsensitive);
        response.EnsureSuccessStatusCode();
        return (await response.Content.ReadFromJsonAsync<T>(CalnoLix.Models.Serialization.JsonSerializationOptions.CaseInsensitive))!;
    }
}

/*
 * Drives the quiz, pairwise-comparison, tier-list and player-assistant pages through bUnit against
 * StandInApp. It also runs two tests that post straight to the backend's api routes over
 * HttpClient. Page tests sign a user in, point NavigationManager at the page's address and render
 * a MudPopoverProvider where MudBlazor popups need one. They then poll the markup with
 * WaitForAssertion until the asynchronous loads land. The HTTP tests read replies through the
 * private SessionView and BoardView shapes, which keep only the fields checked. Since votes,
 * placements and new polls change shared backend state, assertions compare before and after values
 * or use newly made ids and raters.
 */
using Bunit;
using CalnoLix.Models;
using CalnoLix.Models.Commands;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.Pairwise;
using CalnoLix.Models.Pairwise;
using CalnoLix.Models.Serialization;
using CalnoLix.Models.Queries.Pairwise;
using CalnoLix.Utils;
using CalnoLix.WebUI.Components.TierList;
using CalnoLix.WebUI.Pages;
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.DependencyInjection;
using System.Net.Http.Json;

namespace CalnoLix.WebUI.Tests;

/// <summary>Quiz, pairwise polls, tier lists and the player assistant against the stand-in.</summary>
public class CommunityTests
{
    /// <summary>
    /// Upper bound for each WaitForAssertion poll; the pages load their data through the backend
    /// asynchronously, so it may be missing from the first render.
    /// </summary>
    private static readonly TimeSpan Wait = TimeSpan.FromSeconds(15);

    [Fact]
    public async Task QuizShowsAUsersSuggestionInTheAdminsReview()
    {
        await using var app = new StandInApp();
        // The suggestion is made through the browser command handler before the admin signs in, so
        // the quiz page finds it on its first load; its question text is what the assertion below
        // searches for.
        var suggest = app.Services.GetRequiredService<IBrowserCommandHandler<SuggestQuizQuestionCommand, int>>();
        await suggest.Handle(new SuggestQuizQuestionCommand { LeagueId = 1, QuestionText = "Сколько игр в финале?", CurrentUserEmail = "anna@mail.example" });
        // The page renders as the admin account, and the suggester's email and league 1's name are
        // expected next to the question.
        app.SignIn("dev.admin@mail.example", "DEV_ADMIN_UID");

        // Rendered before the page so that the page's popover-based MudBlazor components have a
        // provider in the render tree.
        app.Render<MudBlazor.MudPopoverProvider>();
        var page = app.Render<Quiz>();

        page.WaitForAssertion(() => Assert.Contains("Сколько игр в финале?", page.Markup), Wait);
        Assert.Contains("Лига знатоков", page.Markup);
        Assert.Contains("anna@mail.example", page.Markup);
    }

    [Fact]
    public async Task PairwiseVoteCountsForTheChosenPlayerInTheLeaderboard()
    {
        await using var app = new StandInApp();
        app.SignIn("anna@mail.example", "USER_ANNA_UID");
        // Setting the address before rendering lets PairwiseComparison read poll 1 from the route.
        app.Services.GetRequiredService<NavigationManager>().NavigateTo(PageRoutes.BuildPairwiseComparisonUrl(1));
        var details = app.Services.GetRequiredService<IBrowserQueryHandler<GetPairwisePollDetailsQuery, PairwisePollDetailsDto>>();
        // Total wins on the leaderboard before voting; comparing totals keeps the test independent
        // of votes other tests left in the shared store, e.g. a sum of 7 must become 8 after one
        // click.
        var before = (await details.Handle(new GetPairwisePollDetailsQuery { PollId = 1 })).Leaderboard.Sum(e => e.WinsCount);

        app.Render<MudBlazor.MudPopoverProvider>();
        var page = app.Render<PairwiseComparison>();
        // Two cards means the first pair has loaded; clicking the first card casts the vote for
        // that player.
        page.WaitForAssertion(() => Assert.Equal(2, page.FindAll(".pairwise-card").Count), Wait);
        page.FindAll(".pairwise-card")[0].Click();

        // The round label moving on shows the vote was handled, so the leaderboard can be read
        // again.
        page.WaitForAssertion(() => Assert.Contains("Раунд 2 из", page.Markup), Wait);
        var after = (await details.Handle(new GetPairwisePollDetailsQuery { PollId = 1 })).Leaderboard.Sum(e => e.WinsCount);
        Assert.Equal(before + 1, after);
    }

    [Fact]
    public async Task TierListDropIsSavedAndShownOnTheSharedPage()
    {
        await using var app = new StandInApp();
        app.SignIn("anna@mail.example", "USER_ANNA_UID");
        app.Services.GetRequiredService<NavigationManager>().NavigateTo(PageRoutes.BuildTierListUrl(1));
        var page = app.Render<TierList>();
        // Chips exist only once the board has loaded the tier list's players.
        page.WaitForAssertion(() => Assert.NotEmpty(page.FindAll(".tierlist-chip")), Wait);

        // The chip's title holds player 5's display text, kept to find the same player on the
        // shared page.
        var moved = page.Find(".tierlist-chip[data-player='5']").GetAttribute("title")!;
        var board = page.FindComponent<TierListBoard>();
        // OnItemDropped is called directly instead of simulating a drag; it moves player 5 into
        // drop zone "0", which the last assertion expects as the shared page's first row.
        await board.InvokeAsync(() => board.Instance.OnItemDropped(5, "0", null));

        // Saved after the board's debounce; the page then shows the link to the shared placement.
        page.WaitForAssertion(() => Assert.Contains("/tier-list-shared/", page.Markup), TimeSpan.FromSeconds(15));
        var href = page.Find("a[href^='/tier-list-shared/']").GetAttribute("href")!;
        // The session id is the link's last path segment, e.g. /tier-list-shared/12 gives 12,
        // passed as the SessionId parameter.
        var shared = app.Render<TierListShared>(p => p.Add(s => s.SessionId, int.Parse(href.Split('/').Last())));
        shared.WaitForAssertion(() => Assert.Contains("Лучшие игроки сезона", shared.Markup), Wait);
        Assert.Contains(moved, shared.FindAll(".tierlist-row")[0].InnerHtml);
    }

    [Fact]
    public async Task PlayerAssistantFromTheAddressShowsEachComingGameWithTheGamesTogether()
    {
        await using var app = new StandInApp();
        app.SignIn("dev.admin@mail.example", "DEV_ADMIN_UID");
        // TournamentId and PlayerId come from the query string; the admin sign-in is what
        // separates this case from the next test, which gets the order offer instead of games.
        app.Services.GetRequiredService<NavigationManager>().NavigateTo("/playerAssistant?TournamentId=115&PlayerId=15");
        app.Render<MudBlazor.MudPopoverProvider>();

        var page = app.Render<PlayerAssistant>();

        // Барон is seated in three of the seating's four games.
        page.WaitForAssertion(() => Assert.Equal(3, page.FindAll(".game-insights-component").Count), Wait);
        // Each game card is labelled with its game and table number, and the games-together
        // heading must appear as well.
        Assert.Contains("Игра 2 · стол 1", page.Markup);
        Assert.Contains("Игр вместе", page.Markup);
    }

    [Fact]
    public async Task PlayerAssistantOffersAPlainUserTheOrderInsteadOfTheGames()
    {
        await using var app = new StandInApp();
        app.SignIn("anna@mail.example", "USER_ANNA_UID");
        // Same address as the admin test, but a plain user is signed in.
        app.Services.GetRequiredService<NavigationManager>().NavigateTo("/playerAssistant?TournamentId=115&PlayerId=15");
        app.Render<MudBlazor.MudPopoverProvider>();

        var page = app.Render<PlayerAssistant>();

        // The page offers ordering the assistant and renders no game insight components at all.
        page.WaitForAssertion(() => Assert.Contains("Заказать помощника", page.Markup), Wait);
        Assert.Empty(page.FindAll(".game-insights-component"));
    }

    [Fact]
    public async Task PlayoffBracketAdvancesTheVotedWinnersAndCrownsAChampion()
    {
        // Talks to the backend over HTTP with no page; the email header names the caller on every
        // request of this client.
        using var client = StandInApp.NewBackendClient();
        client.DefaultRequestHeaders.Add("email", "dev.admin@mail.example");
        // Creates a playoff poll over a custom pool of five players; the reply body is the new
        // poll's id.
        var create = await client.PostAsJsonAsync("api/upsert_pairwise_poll", new UpsertPairwisePollCommand
        {
            Name = "Плейофф", QuestionText = "Кто сильнее?", PollMode = PairwisePollMode.Playoff,
            PoolType = PlayerPoolType.Custom, CustomPlayerIds = [1, 2, 3, 4, 5], CurrentUserEmail = "dev.admin@mail.example"
        });
        var pollId = await create.Content.ReadFromJsonAsync<int>();

        // Five players are cut to four: 1–4 and 2–3, then the final. The lower id always wins.
        var session = await Session(client, "pairwise_get_session", pollId, 0);
        Assert.Equal("Полуфинал", session.Pair.StageLabel);
        // Before any vote the pool's seeds are the bracket's (pool order, not names).
        var pool = (await (await client.PostAsJsonAsync("api/get_pairwise_poll_details", new { PollId = pollId }))
            .Content.ReadFromJsonAsync<PairwisePollDetailsDto>(JsonSerializationOptions.CaseInsensitive))!.Leaderboard;
        // Before any decision the leaderboard lists the pool in its custom order, 1 through 5.
        Assert.Equal([1, 2, 3, 4, 5], pool.Select(e => e.Player.PlayerId));
        // One semi-final vote: its winner waits for the other semi-final, no champion yet.
        session = await Session(client, "pairwise_vote", pollId, Math.Min(session.Pair.PlayerA!.PlayerId, session.Pair.PlayerB!.PlayerId));
        Assert.Null(session.Bracket!.ChampionPlayerId);
        // Across every match slot of every round, exactly one is marked as winner after a single
        // vote.
        Assert.Single(session.Bracket.Rounds.SelectMany(r => r.Matches).SelectMany(m => new[] { m.Top, m.Bottom }), s => s.IsWinner);
        // Keeps voting until the backend reports no pair left, which happens once the final is
        // decided.
        while (session.Pair.HasPair)
        {
            session = await Session(client, "pairwise_vote", pollId, Math.Min(session.Pair.PlayerA!.PlayerId, session.Pair.PlayerB!.PlayerId));
        }

        // Three decisions: two semi-finals and the final, with player 5 cut before the bracket.
        Assert.Equal(3, session.Decisions.Count);
        Assert.Equal(1, session.Bracket!.ChampionPlayerId);
        // Rounds[1] is the final; its top and bottom slots hold the semi-final winners 1 and 2.
        var final = session.Bracket.Rounds[1].Matches[0];
        Assert.Equal((1, 2), (final.Top.PlayerId, final.Bottom.PlayerId));
    }

    [Fact]
    public async Task TierListCommunityTierIsTheOneMostRatersChose()
    {
        using var client = StandInApp.NewBackendClient();
        // Three new raters place player 9 in poll 1: two choose tier 2 and one tier 0, so the
        // majority tier is 2 and the rater count is 3.
        foreach (var (email, tier) in new[] { ("r1@mail.example", 2), ("r2@mail.example", 2), ("r3@mail.example", 0) })
        {
            await client.PostAsJsonAsync("api/save_tier_list_placements", new SaveTierListPlacementsCommand
            {
                PollId = 1, CurrentUserEmail = email, Placements = [new TierListPlacementInput { PlayerId = 9, TierOrder = tier }]
            });
        }

        // The board is read by TierListId 1, the same id the placements used as PollId.
        var board = await (await client.PostAsJsonAsync("api/tier_list_get_board", new { TierListId = 1 }))
            .Content.ReadFromJsonAsync<BoardView>(JsonSerializationOptions.CaseInsensitive);

        var entry = board!.Entries.Single(e => e.Player.PlayerId == 9);
        Assert.Equal(2, entry.ConsensusTierOrder);
        Assert.Equal(3, entry.RatersCount);
    }

    /// <summary>
    /// Posts poll id, chosen player and admin email to the named pairwise route and reads the reply
    /// as SessionView; used both to read the session and to vote.
    /// </summary>
    private static async Task<SessionView> Session(HttpClient client, string function, int pollId, int playerId) =>
        (await (await client.PostAsJsonAsync($"api/{function}", new { PollId = pollId, PlayerId = playerId, CurrentUserEmail = "dev.admin@mail.example" }))
            .Content.ReadFromJsonAsync<SessionView>(JsonSerializationOptions.CaseInsensitive))!;

    /// <summary>
    /// Holds only the session fields the playoff test reads; the case-insensitive options map the
    /// reply's property names onto it.
    /// </summary>
    private sealed class SessionView
    {
        public PairwisePairDto Pair { get; set; } = new();
        public List<PairwiseDecisionDto> Decisions { get; set; } = new();
        public PairwiseBracketDto? Bracket { get; set; }
    }

    /// <summary>
    /// Keeps only the board's rating entries, the part the tier test checks.
    /// </summary>
    private sealed class BoardView
    {
        public List<CalnoLix.Models.DTOs.TierList.TierListRatingEntryDto> Entries { get; set; } = new();
    }
}

// The community functions of the stand-in: quiz leagues, questions and suggestions; pairwise polls,
// voting sessions and leaderboards; tier lists, placements and their community rating.
using CalnoLix.Models;
using CalnoLix.Models.Commands;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.Pairwise;
using CalnoLix.Models.DTOs.Quiz;
using CalnoLix.Models.DTOs.TierList;
using CalnoLix.Models.DTOs.User;
using CalnoLix.Models.Pairwise;
using CalnoLix.Models.Queries.Pairwise;
using CalnoLix.Models.Queries.TierList;
using CalnoLix.Utils;

namespace CalnoLix.Api;

public partial class Functions
{
    private const int CommunityPoolCap = 200;

    partial void AddCommunityFunctions()
    {
        // ---- Quiz ----
        table["quiz_select_leagues"] = _ => store.QuizLeagues.Select(l => l.League).OrderBy(l => l.Id).ToList();
        table["quiz_get_league"] = request =>
        {
            var q = request.Body<CommunityRequest>();
            var record = store.QuizLeagues.FirstOrDefault(l => l.League.Id == q.LeagueId);
            if (record is null) return Results.NotFound();
            return new
            {
                record.League,
                record.Questions,
                // Suggestions are the admin's to review; others get none.
                SuggestedQuestions = CommunityIsAdmin(CommunityEmail(request, q.CurrentUserEmail))
                    ? record.Suggestions.OrderByDescending(s => s.CreatedAtUtc).ToList()
                    : new List<QuizSuggestedQuestionDto>()
            };
        };
        table["upsert_quiz_league"] = request =>
        {
            var c = request.Body<UpsertQuizLeagueCommand>();
            if (!CommunityIsAdmin(CommunityEmail(request, c.CurrentUserEmail))) return Results.StatusCode(403);
            var record = store.QuizLeagues.FirstOrDefault(l => l.League.Id == c.Id);
            if (record is null)
            {
                record = new Store.QuizLeagueRecord { League = { Id = CommunityNextId(store.QuizLeagues.Select(l => l.League.Id)) } };
                store.QuizLeagues.Add(record);
            }
            record.League.Name = c.Name.Trim();
            record.League.Description = c.Description;
            return record.League.Id;
        };
        table["upsert_quiz_question"] = request =>
        {
            var c = request.Body<UpsertQuizQuestionCommand>();
            if (!CommunityIsAdmin(CommunityEmail(request, c.CurrentUserEmail))) return Results.StatusCode(403);
            var league = store.QuizLeagues.FirstOrDefault(l => l.League.Id == c.LeagueId);
            if (league is null) return Results.NotFound();
            var question = league.Questions.FirstOrDefault(x => x.Id == c.Id);
            if (question is null)
            {
                question = new QuizQuestionDto { Id = CommunityNextId(store.QuizLeagues.SelectMany(l => l.Questions).Select(x => x.Id)) };
                league.Questions.Add(question);
            }
            question.QuestionText = c.QuestionText;
            question.QuestionType = c.QuestionType;
            question.FixedOptionsMode = c.FixedOptionsMode;
            question.Options = c.Options;
            question.Placeholders = c.Placeholders;
            question.AnswerOrderMatters = c.AnswerOrderMatters;
            question.PollAnswerType = c.PollAnswerType;
            question.PollAllowMultiple = c.PollAllowMultiple;
            question.IsAnonymous = c.IsAnonymous;
            question.CorrectAnswer = c.QuestionType == QuizQuestionType.Poll ? null : c.CorrectAnswer;
            question.NumberTolerance = c.NumberTolerance;
            question.ExplanationText = c.ExplanationText;
            question.ExplanationUrl = c.ExplanationUrl;
            question.ExplanationImageUrl = c.ExplanationImageUrl;
            question.RewardCredits = c.RewardCredits;
            question.CorrectAnswerRevealMode = c.CorrectAnswerRevealMode;
            question.AllowAnswerChanges = c.AllowAnswerChanges;
            return question.Id;
        };
        table["suggest_quiz_question"] = request =>
        {
            var c = request.Body<SuggestQuizQuestionCommand>();
            var email = CommunityEmail(request, c.CurrentUserEmail);
            var league = store.QuizLeagues.FirstOrDefault(l => l.League.Id == c.LeagueId);
            if (league is null) return Results.NotFound();
            if (string.IsNullOrWhiteSpace(email) || string.IsNullOrWhiteSpace(c.QuestionText)) return Results.BadRequest();
            league.Suggestions.Add(new QuizSuggestedQuestionDto
            {
                QuestionText = c.QuestionText.Trim(),
                SuggestedAnswerText = c.SuggestedAnswerText,
                CreatedByEmail = email,
                CreatedAtUtc = DateTime.UtcNow
            });
            return store.QuizLeagues.Sum(l => l.Suggestions.Count);
        };
        table["quiz_delete_suggested_question"] = request =>
        {
            var q = request.Body<CommunityDeleteSuggestionRequest>();
            if (!CommunityIsAdmin(CommunityEmail(request, q.CurrentUserEmail))) return Results.StatusCode(403);
            var league = store.QuizLeagues.FirstOrDefault(l => l.League.Id == q.LeagueId);
            // The suggestion has no id: it is the one by the same author at the same moment.
            return league?.Suggestions.RemoveAll(s => s.CreatedByEmail == q.Suggestion.CreatedByEmail
                && s.CreatedAtUtc == q.Suggestion.CreatedAtUtc && s.QuestionText == q.Suggestion.QuestionText) > 0;
        };

        // ---- Pool of players (pairwise polls and tier lists) ----
        table["get_pool_preview"] = request =>
        {
            var q = request.Body<GetPoolPreviewQuery>();
            var ids = CommunityResolvePool(q.PoolType, q.PoolEloType, q.PoolRegions, q.PoolRankFrom, q.PoolRankTo, q.TournamentId, q.CustomPlayerIds, new());
            var ranks = CommunityRankTable(q.PoolEloType ?? MafiaEloType.AllTimeV2);
            return new PoolPreviewDto
            {
                Cap = CommunityPoolCap,
                Truncated = ids.Count > CommunityPoolCap,
                Players = ids.Take(CommunityPoolCap).Select(id =>
                {
                    var info = store.MainInfo(id);
                    return new PoolPreviewPlayerDto { PlayerId = id, Rank = ranks.IndexOf(id) + 1, Name = info.Name, AvatarUrl = info.AvatarUrl };
                }).ToList()
            };
        };

        // ---- Pairwise ----
        table["pairwise_select_polls"] = _ => store.PairwisePolls.Select(p => CommunityPollView(p)).OrderByDescending(p => p.Id).ToList();
        table["upsert_pairwise_poll"] = request =>
        {
            var c = request.Body<UpsertPairwisePollCommand>();
            if (!CommunityIsAdmin(CommunityEmail(request, c.CurrentUserEmail))) return Results.StatusCode(403);
            var ids = CommunityResolvePool(c.PoolType, c.PoolEloType, c.PoolRegions, c.PoolRankFrom, c.PoolRankTo, c.TournamentId, c.CustomPlayerIds, c.ExcludedPlayerIds);
            if (ids.Count < 2) return Results.BadRequest(new { error = "В пуле меньше двух игроков" });
            var record = store.PairwisePolls.FirstOrDefault(p => p.Poll.Id == c.Id);
            if (record is null)
            {
                record = new Store.PairwisePollRecord { Poll = { Id = CommunityNextId(store.PairwisePolls.Select(p => p.Poll.Id)) } };
                store.PairwisePolls.Add(record);
            }
            var poll = record.Poll;
            poll.Name = c.Name.Trim();
            poll.QuestionText = c.QuestionText.Trim();
            poll.PairingStrategy = c.PairingStrategy;
            poll.RoundsCount = c.RoundsCount;
            poll.MinComparisonsForReliable = c.MinComparisonsForReliable;
            poll.ShowStatsDuringVoting = c.ShowStatsDuringVoting;
            poll.RatingTopLimit = c.RatingTopLimit;
            // Mode and pool are fixed once votes exist.
            if (record.Votes.Count == 0)
            {
                poll.PollMode = c.PollMode;
                record.PlayerIds = ids.Take(CommunityPoolCap).ToList();
                (poll.PoolTournamentName, poll.PoolRankFrom, poll.PoolRankTo, poll.PoolEloType, poll.PoolRegionsList) =
                    CommunityPoolSummary(c.PoolType, c.PoolEloType, c.PoolRegions, c.PoolRankFrom, c.PoolRankTo, c.TournamentId);
            }
            return poll.Id;
        };
        table["get_pairwise_poll_details"] = request =>
        {
            var q = request.Body<GetPairwisePollDetailsQuery>();
            var record = store.PairwisePolls.FirstOrDefault(p => p.Poll.Id == q.PollId);
            return record is null ? Results.NotFound() : new PairwisePollDetailsDto { Leaderboard = CommunityLeaderboard(record) };
        };
        table["pairwise_get_session"] = request =>
        {
            var q = request.Body<CommunityRequest>();
            var record = store.PairwisePolls.FirstOrDefault(p => p.Poll.Id == q.PollId);
            return record is null ? Results.NotFound() : CommunitySession(record, CommunityEmail(request, q.CurrentUserEmail) ?? string.Empty);
        };
        table["pairwise_vote"] = request =>
        {
            var q = request.Body<CommunityRequest>();
            var record = store.PairwisePolls.FirstOrDefault(p => p.Poll.Id == q.PollId);
            if (record is null) return Results.NotFound();
            var email = CommunityEmail(request, q.CurrentUserEmail) ?? string.Empty;
            // Only the pair the session offers counts, so a stale page cannot vote twice.
            var pair = CommunitySession(record, email).Pair;
            var offered = new[] { pair.PlayerA?.PlayerId, pair.PlayerB?.PlayerId };
            if (pair.HasPair && offered.Contains(q.PlayerId))
            {
                record.Votes.Add(new Store.PairwiseVote
                {
                    Email = email,
                    WinnerPlayerId = q.PlayerId,
                    LoserPlayerId = (offered[0] == q.PlayerId ? offered[1] : offered[0])!.Value,
                    AtUtc = DateTime.UtcNow
                });
                record.Poll.VotesCount = record.Votes.Count;
            }
            return CommunitySession(record, email);
        };
        table["pairwise_dont_know"] = request =>
        {
            var q = request.Body<CommunityRequest>();
            var record = store.PairwisePolls.FirstOrDefault(p => p.Poll.Id == q.PollId);
            if (record is null) return Results.NotFound();
            var email = CommunityEmail(request, q.CurrentUserEmail) ?? string.Empty;
            if (!record.Unknown.TryGetValue(email, out var unknown)) record.Unknown[email] = unknown = new();
            if (!unknown.Contains(q.PlayerId)) unknown.Add(q.PlayerId);
            return CommunitySession(record, email);
        };

        // ---- Tier lists ----
        table["tier_list_select"] = _ => store.TierLists.Select(t => CommunityTierListView(t)).OrderByDescending(t => t.Id).ToList();
        table["upsert_tier_list"] = request =>
        {
            var c = request.Body<UpsertTierListCommand>();
            if (string.IsNullOrWhiteSpace(CommunityEmail(request, c.CurrentUserEmail))) return Results.StatusCode(403);
            var ids = CommunityResolvePool(c.PoolType, c.PoolEloType, c.PoolRegions, c.PoolRankFrom, c.PoolRankTo, c.TournamentId, c.CustomPlayerIds, c.ExcludedPlayerIds);
            var record = store.TierLists.FirstOrDefault(t => t.TierList.Id == c.Id);
            if (record is null)
            {
                if (ids.Count < 2) return Results.BadRequest(new { error = "В пуле меньше двух игроков" });
                record = new Store.TierListRecord { TierList = { Id = CommunityNextId(store.TierLists.Select(t => t.TierList.Id)) }, PlayerIds = ids.Take(CommunityPoolCap).ToList() };
                var list = record.TierList;
                (list.PoolTournamentName, list.PoolRankFrom, list.PoolRankTo, list.PoolEloType, list.PoolRegionsList) =
                    CommunityPoolSummary(c.PoolType, c.PoolEloType, c.PoolRegions, c.PoolRankFrom, c.PoolRankTo, c.TournamentId);
                store.TierLists.Add(record);
            }
            record.TierList.Name = c.Name.Trim();
            record.TierList.Description = c.Description;
            record.TierList.RatingTopLimit = c.RatingTopLimit;
            record.TierList.PoolSize = record.PlayerIds.Count;
            record.Tiers = c.Tiers.OrderBy(t => t.TierOrder)
                .Select(t => new TierListTierDto { TierOrder = t.TierOrder, Label = t.Label, ColorHex = t.ColorHex }).ToList();
            return record.TierList.Id;
        };
        table["get_tier_list_details"] = request =>
        {
            var q = request.Body<GetTierListDetailsQuery>();
            var record = store.TierLists.FirstOrDefault(t => t.TierList.Id == q.TierListId);
            return record is null ? Results.NotFound() : new TierListDetailsDto { Tiers = record.Tiers };
        };
        table["tier_list_get_board"] = request =>
        {
            var q = request.Body<CommunityRequest>();
            var record = store.TierLists.FirstOrDefault(t => t.TierList.Id == q.TierListId);
            if (record is null) return Results.NotFound();
            var email = CommunityEmail(request, q.CurrentUserEmail);
            var mine = record.Sessions.FirstOrDefault(s => !string.IsNullOrEmpty(email) && s.Email == email);
            var rated = record.Sessions.Where(s => s.Placements.Any(p => p.TierOrder != null)).ToList();
            return new
            {
                TierList = CommunityTierListView(record),
                record.Tiers,
                Players = record.PlayerIds.Select(CommunityCard).ToList(),
                Placements = mine?.Placements ?? new List<TierListPlacementDto>(),
                SessionId = mine?.Id,
                TotalRaters = rated.Count,
                Entries = record.PlayerIds.Select(id =>
                {
                    var votes = rated.SelectMany(s => s.Placements).Where(p => p.PlayerId == id && p.TierOrder != null).ToList();
                    var distribution = votes.GroupBy(p => p.TierOrder!.Value)
                        .Select(g => new TierListTierVotesDto { TierOrder = g.Key, Count = g.Count() }).OrderBy(d => d.TierOrder).ToList();
                    return new TierListRatingEntryDto
                    {
                        Player = CommunityCard(id),
                        RatersCount = votes.Count,
                        Distribution = distribution,
                        ConsensusTierOrder = distribution.OrderByDescending(d => d.Count).ThenBy(d => d.TierOrder).FirstOrDefault()?.TierOrder
                    };
                }).ToList()
            };
        };
        table["save_tier_list_placements"] = request =>
        {
            var c = request.Body<SaveTierListPlacementsCommand>();
            var email = CommunityEmail(request, c.CurrentUserEmail);
            var record = store.TierLists.FirstOrDefault(t => t.TierList.Id == c.PollId);
            if (record is null || string.IsNullOrWhiteSpace(email)) return false;
            var session = record.Sessions.FirstOrDefault(s => s.Email == email);
            if (session is null)
            {
                session = new Store.TierListSession { Id = CommunityNextId(store.TierLists.SelectMany(t => t.Sessions).Select(s => s.Id)), Email = email };
                record.Sessions.Add(session);
            }
            var tierOrders = record.Tiers.Select(t => t.TierOrder).ToHashSet();
            session.Placements = c.Placements
                .Where(p => record.PlayerIds.Contains(p.PlayerId) && (p.TierOrder is null || tierOrders.Contains(p.TierOrder.Value)))
                .Select(p => new TierListPlacementDto { PlayerId = p.PlayerId, TierOrder = p.TierOrder, Position = p.Position }).ToList();
            return true;
        };
        table["tier_list_get_shared"] = request =>
        {
            var q = request.Body<CommunityRequest>();
            var record = store.TierLists.FirstOrDefault(t => t.Sessions.Any(s => s.Id == q.SessionId));
            if (record is null) return Results.NotFound();
            var session = record.Sessions.First(s => s.Id == q.SessionId);
            return new
            {
                TierList = CommunityTierListView(record),
                record.Tiers,
                Players = record.PlayerIds.Select(CommunityCard).ToList(),
                session.Placements
            };
        };
    }

    public class CommunityRequest
    {
        public int LeagueId { get; set; }
        public int PollId { get; set; }
        public int TierListId { get; set; }
        public int SessionId { get; set; }
        public int PlayerId { get; set; }
        public string? CurrentUserEmail { get; set; }
    }

    public class CommunityDeleteSuggestionRequest
    {
        public int LeagueId { get; set; }
        public QuizSuggestedQuestionDto Suggestion { get; set; } = new();
        public string? CurrentUserEmail { get; set; }
    }

    private static string? CommunityEmail(Request request, string? bodyEmail) =>
        string.IsNullOrWhiteSpace(bodyEmail) ? request.Email : bodyEmail;

    private bool CommunityIsAdmin(string? email) =>
        !string.IsNullOrWhiteSpace(email) && store.Users.Any(u =>
            string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase) && u.Role >= UserRoles.Admin);

    private static int CommunityNextId(IEnumerable<int> ids) => ids.DefaultIfEmpty(0).Max() + 1;

    /// <summary>Players ordered by their latest rating of that Elo type, best first.</summary>
    private List<int> CommunityRankTable(MafiaEloType eloType, List<Regions>? regions = null) =>
        store.EloRows.Where(r => r.EloType == eloType)
            .GroupBy(r => r.PlayerInfo.PlayerId)
            .Select(g => g.OrderBy(r => r.Tournament.Date).ThenBy(r => r.Tournament.Id).Last())
            .Where(r => regions is null || regions.Count == 0 || (r.Region is { } region && regions.Contains(region)))
            .OrderByDescending(r => r.EloAfter)
            .Select(r => r.PlayerInfo.PlayerId)
            .ToList();

    private List<int> CommunityResolvePool(PlayerPoolType type, MafiaEloType? eloType, List<Regions> regions, int rankFrom, int rankTo,
        int? tournamentId, List<int> customIds, List<int> excludedIds)
    {
        IEnumerable<int> ids = type switch
        {
            PlayerPoolType.Custom => customIds.Distinct(),
            PlayerPoolType.Tournament => store.Games.Where(g => g.TournamentId == tournamentId)
                .SelectMany(g => g.Players).Select(p => p.Player.PlayerId).Distinct().OrderBy(id => id),
            _ => CommunityRankTable(eloType ?? MafiaEloType.AllTimeV2, regions)
                .Skip(Math.Max(0, rankFrom - 1)).Take(Math.Max(0, rankTo - Math.Max(1, rankFrom) + 1))
        };
        return ids.Where(id => !excludedIds.Contains(id) && store.PlayerInfos.Any(i => i.PlayerId == id)).ToList();
    }

    private (string? Tournament, int? From, int? To, MafiaEloType? EloType, List<Regions> Regions) CommunityPoolSummary(
        PlayerPoolType type, MafiaEloType? eloType, List<Regions> regions, int rankFrom, int rankTo, int? tournamentId)
    {
        var rating = type == PlayerPoolType.Rating;
        return (type == PlayerPoolType.Tournament ? store.Tournament(tournamentId ?? 0)?.Name : null,
            rating ? rankFrom : null, rating ? rankTo : null, rating ? eloType : null,
            rating ? regions.ToList() : new List<Regions>());
    }

    private PairwisePollDto CommunityPollView(Store.PairwisePollRecord record)
    {
        record.Poll.PoolSize = record.PlayerIds.Count;
        record.Poll.VotesCount = record.Votes.Count;
        return record.Poll;
    }

    private TierListDto CommunityTierListView(Store.TierListRecord record)
    {
        record.TierList.PoolSize = record.PlayerIds.Count;
        return record.TierList;
    }

    private PairwisePlayerCardDto CommunityCard(int playerId)
    {
        var info = store.MainInfo(playerId);
        var allTime = CommunityRankTable(MafiaEloType.AllTimeV2);
        var latest = store.EloRows.Where(r => r.EloType == MafiaEloType.AllTimeV2 && r.PlayerInfo.PlayerId == playerId)
            .OrderBy(r => r.Tournament.Date).ThenBy(r => r.Tournament.Id).LastOrDefault();
        return new PairwisePlayerCardDto
        {
            PlayerId = playerId,
            Name = info.Name,
            AvatarUrl = info.AvatarUrl,
            GlobalRank = allTime.Contains(playerId) ? allTime.IndexOf(playerId) + 1 : null,
            CurrentElo = latest is null ? null : (double)latest.EloAfter,
            Region = latest?.Region,
            // Counted from the seeded results: tournaments won.
            FirstPlacesCount = store.EloRows.Count(r => r.EloType == MafiaEloType.AllTimeV2 && r.PlayerInfo.PlayerId == playerId && r.Place == 1)
        };
    }

    private List<PairwiseLeaderboardEntryDto> CommunityLeaderboard(Store.PairwisePollRecord record) =>
        record.PlayerIds.Select(id =>
            {
                var comparisons = record.Votes.Count(v => v.WinnerPlayerId == id || v.LoserPlayerId == id);
                var wins = record.Votes.Count(v => v.WinnerPlayerId == id);
                return new PairwiseLeaderboardEntryDto
                {
                    Player = CommunityCard(id),
                    ComparisonsCount = comparisons,
                    WinsCount = wins,
                    // Share of won comparisons, in percent; none yet = no rating.
                    DisplayRating = comparisons == 0 ? null : Math.Round(wins * 100.0 / comparisons, 1),
                    IsReliable = comparisons >= Math.Max(1, record.Poll.MinComparisonsForReliable)
                };
            })
            .OrderByDescending(e => e.DisplayRating ?? -1).ThenByDescending(e => e.WinsCount).ThenBy(e => record.PlayerIds.IndexOf(e.Player.PlayerId))
            .Select((e, index) => { e.Rank = index + 1; return e; })
            .ToList();

    /// <summary>The user's voting session: the next pair, the decisions so far and, for a playoff, the bracket.</summary>
    private CommunityPairwiseSession CommunitySession(Store.PairwisePollRecord record, string email)
    {
        var poll = record.Poll;
        var unknown = record.Unknown.GetValueOrDefault(email) ?? new List<int>();
        var votes = record.Votes.Where(v => v.Email == email).ToList();
        var pool = record.PlayerIds.Where(id => !unknown.Contains(id)).ToList();
        var decisions = votes.Select((v, i) => new PairwiseDecisionDto
        {
            RoundNumber = i + 1,
            WinnerPlayerId = v.WinnerPlayerId,
            WinnerName = store.MainInfo(v.WinnerPlayerId).Name,
            WinnerAvatarUrl = store.MainInfo(v.WinnerPlayerId).AvatarUrl,
            LoserPlayerId = v.LoserPlayerId,
            LoserName = store.MainInfo(v.LoserPlayerId).Name,
            LoserAvatarUrl = store.MainInfo(v.LoserPlayerId).AvatarUrl
        }).ToList();
        var pair = new PairwisePairDto { QuestionText = poll.QuestionText, ShowStats = poll.ShowStatsDuringVoting };
        var session = new CommunityPairwiseSession { Poll = CommunityPollView(record), Pair = pair, Decisions = decisions };
        int? a = null, b = null;

        if (poll.PollMode == PairwisePollMode.Playoff)
        {
            session.Bracket = CommunityBracket(pool, votes, out var next, out var stage, out var matchNumber, out var totalMatches);
            pair.StageLabel = stage;
            pair.BracketMatchNumber = matchNumber;
            pair.BracketTotalMatches = totalMatches;
            pair.RoundNumber = 1;
            pair.TotalRounds = 1;
            (a, b) = next;
        }
        else
        {
            pair.TotalRounds = Math.Max(1, poll.RoundsCount);
            pair.RoundNumber = Math.Min(votes.Count + 1, pair.TotalRounds);
            var king = poll.PollMode == PairwisePollMode.KingOfTheHill && votes.Count > 0 ? votes[^1].WinnerPlayerId : (int?)null;
            if (king is not null && pool.Contains(king.Value)) session.PreviousWinnerPlayerId = king;
            if (votes.Count < pair.TotalRounds && pool.Count >= 2)
            {
                int Met(int x, int y) => votes.Count(v => (v.WinnerPlayerId == x && v.LoserPlayerId == y) || (v.WinnerPlayerId == y && v.LoserPlayerId == x));
                int Seen(int x) => votes.Count(v => v.WinnerPlayerId == x || v.LoserPlayerId == x);
                var candidates = session.PreviousWinnerPlayerId is { } k
                    ? pool.Where(id => id != k).Select(id => (k, id))
                    : pool.SelectMany(x => pool.Where(y => y > x).Select(y => (x, y)));
                // The pair met least by this user, then the least-seen players, then a rotation by round.
                var chosen = candidates
                    .OrderBy(p => Met(p.Item1, p.Item2))
                    .ThenBy(p => Seen(p.Item1) + Seen(p.Item2))
                    .ThenBy(p => (p.Item1 * 31 + p.Item2 * 17 + votes.Count * 7) % 97)
                    .First();
                (a, b) = chosen;
            }
        }

        if (a is not null && b is not null)
        {
            pair.HasPair = true;
            pair.PlayerA = CommunityCard(a.Value);
            pair.PlayerB = CommunityCard(b.Value);
        }
        return session;
    }

    /// <summary>
    /// A single-elimination bracket over the pool, seeded in pool order. Winners are the user's
    /// votes between the two.
    /// </summary>
    private PairwiseBracketDto CommunityBracket(List<int> pool, List<Store.PairwiseVote> votes,
        out (int?, int?) next, out string? stage, out int matchNumber, out int totalMatches)
    {
        var bracket = new PairwiseBracketDto();
        next = (null, null);
        stage = null;
        matchNumber = 0;
        // The pool is cut to a power of two of its strongest (pool order), so the bracket is full.
        var size = 2;
        while (size * 2 <= Math.Min(pool.Count, 64)) size *= 2;
        var players = pool.Take(size).ToList();
        totalMatches = players.Count - 1;
        // Seed 1 meets the last seed, 2 the one before it, and so on.
        var round = Enumerable.Range(0, size / 2).SelectMany(i => new int?[] { players[i], players[size - 1 - i] }).ToList();
        var played = 0;
        while (round.Count > 1)
        {
            var label = round.Count switch { 2 => "Финал", 4 => "Полуфинал", 8 => "1/4 финала", _ => $"1/{round.Count / 2} финала" };
            var bracketRound = new PairwiseBracketRoundDto { StageLabel = label };
            var winners = new List<int?>();
            for (var i = 0; i < round.Count; i += 2)
            {
                int? top = round[i], bottom = round[i + 1], winner = null;
                // An empty slot is a match not yet played: no winner until both are known and voted on.
                if (top is not null && bottom is not null)
                {
                    var vote = votes.LastOrDefault(v => (v.WinnerPlayerId == top && v.LoserPlayerId == bottom) || (v.WinnerPlayerId == bottom && v.LoserPlayerId == top));
                    if (vote is not null) { winner = vote.WinnerPlayerId; played++; }
                    else if (next.Item1 is null) { next = (top, bottom); stage = label; matchNumber = played + 1; }
                }
                bracketRound.Matches.Add(new PairwiseBracketMatchDto { Top = CommunitySlot(top, winner, players), Bottom = CommunitySlot(bottom, winner, players) });
                winners.Add(winner);
            }
            bracket.Rounds.Add(bracketRound);
            round = winners;
        }
        bracket.ChampionPlayerId = round[0];
        return bracket;
    }

    private PairwiseBracketSlotDto CommunitySlot(int? playerId, int? winner, List<int> seeds) => playerId is null
        ? new PairwiseBracketSlotDto()
        : new PairwiseBracketSlotDto
        {
            PlayerId = playerId,
            Name = store.MainInfo(playerId.Value).Name,
            AvatarUrl = store.MainInfo(playerId.Value).AvatarUrl,
            Seed = seeds.IndexOf(playerId.Value) + 1,
            IsWinner = winner == playerId
        };

    public class CommunityPairwiseSession
    {
        public PairwisePollDto Poll { get; set; } = new();
        public PairwisePairDto Pair { get; set; } = new();
        public List<PairwiseDecisionDto> Decisions { get; set; } = new();
        public PairwiseBracketDto? Bracket { get; set; }
        public int? PreviousWinnerPlayerId { get; set; }
    }
}

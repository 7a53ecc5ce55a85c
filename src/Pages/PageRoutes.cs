/*
 * Holds the web UI's page paths as constants, plus static helpers that turn IDs and filter values
 * into links to those pages, either as query strings or as extra path segments. Values are written
 * straight into the text with string interpolation; only the custom top rating query and the
 * report name go through Uri.EscapeDataString. The BuildSearchGamesUrl overloads chain together:
 * the overload with organizations, dates and one player builds a "/games?..." base that the other
 * overloads extend by appending '&' pairs. The only state touched outside a method's own locals is
 * the caller's roles list, which one overload changes in place.
 */
using CalnoLix.Models;
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Models.Queries;
using CalnoLix.Models.Queries.CustomTopRatings;
using CalnoLix.Utils;
using CalnoLix.WebUI.Components.PlayerStatistics.New;
using System.Linq;
using System.Web;
using System.Text.Json;

namespace CalnoLix.WebUI.Pages
{
    public static class PageRoutes
    {
        public const string Home = "/";
        public const string Calendar = "/calendar";
        public const string ComparePlayers = "/comparePlayers";

        public const string EloTop = "/eloTop";
        public const string EloTournament = "/eloTournament";

        public const string Games = "/games";
        public const string GameVideo = "/gameVideo";

        public const string NicknameRegister = "/nicknameRegister";

        public const string OrgStatistics = "/orgStatistics";

        /// <summary>
        /// The Player constant points at the "/player-old" path, while the player statistics
        /// builders below use PlayerStatistics.
        /// </summary>
        public const string Player = "/player-old";
        public const string PlayerAssistant = "/playerAssistant";

        public const string PlayersGroup = "/playersGroup";

        public const string PlayerStatistics = "/playerStatistics";

        public const string Playlists = "/playlists";

        public const string ParsingRequests = "/parsing_requests";

        public const string PremiumFeatures = "/premium";

        public const string PrivacyAndCookies = "/privacy-and-cookies";

        public const string Quiz = "/quiz";
        public const string PairwiseComparison = "/pairwise-comparison";
        public const string PairwiseSession = "/pairwise-session";

        public const string TierList = "/tier-list";
        public const string TierListShared = "/tier-list-shared";

        public const string Tournament = "/tournament";
        public const string TournamentPromo = "/tournamentPromo";
        public const string Tournaments = "/tournaments";
        public const string TournamentsOld = "/tournaments_old";

        public const string Videos = "/videos";

        public const string MemorialData = "/memorial";

        public const string FantasyLeague = "/league";
        public const string FantasyTeam = "/fantasy-team";
        public const string FantasyLeaguesList = "/fantasy-leagues-list";
        public const string PaymentsStripeReturn = "/payments/stripe/return";
        public const string PaymentsWayForPayReturn = "/payments/wayforpay/return";
        public const string ErrorBoundaryTest = "/error-boundary-test";
        public const string ReportsView = "/reports/view";

        public const string AlternativeFantasyTeam = "/fantasy-alt";
        public const string AlternativeFantasyTeamDev = "/fantasy-alt-dev";

        public const string FantasyTeamDetails = "/fantasy-team-details";

        public const string UsersManager = "/admin/users-manager";

        public const string Wallet = "/wallet";
        public const string CosmosCacheAdmin = "/admin/cosmos-cache";

        public const string CustomTopRatings = "/custom-top-ratings";
        public const string CustomTopRatingViewer = "/custom-top-ratings/view";

        public static string BuildTournamentUrl(int tournamentId)
        {
            // The query key keeps this casing, so BuildTournamentUrl(42) gives
            // "/tournament?TournamentId=42"; the Elo and Appeals builders below add a tab pair
            // after the same key.
            return $"{PageRoutes.Tournament}?TournamentId={tournamentId}";
        }

        
        public static string BuildTierListUrl(int tierListId, bool rating = false)
        {
            var baseUrl = $"{PageRoutes.TierList}?id={tierListId}";
            // The mode pair is added only when rating is true, so (7, true) gives
            // "/tier-list?id=7&mode=rating" and (7) gives "/tier-list?id=7".
            if (rating) baseUrl += "&mode=rating";
            return baseUrl;
        }

        /// <summary>
        /// The session ID is a path segment, not a query value, so 5 gives "/tier-list-shared/5".
        /// </summary>
        public static string BuildTierListSharedUrl(int sessionId) => $"{TierListShared}/{sessionId}";

        
        public static string BuildQuizLeagueUrl(int leagueId) => $"{Quiz}?leagueId={leagueId}";

        public static string BuildQuizQuestionUrl(int leagueId, int questionId) => $"{Quiz}?leagueId={leagueId}&questionId={questionId}";

        public static string BuildQuizSuggestQuestionUrl(int leagueId) => $"{Quiz}?leagueId={leagueId}&suggestQuestion=true";

        public static string BuildPairwiseComparisonUrl(int pollId, bool rating = false)
        {
            var baseUrl = $"{PairwiseComparison}?pollId={pollId}";
            // The rating flag here is "rating=1", not the "mode=rating" used by the tier list
            // builder.
            if (rating) baseUrl += "&rating=1";
            return baseUrl;
        }
        public static string BuildTournamentEloUrl(int tournamentId, CalnoLix.Models.MafiaEloType eloType)
        {
            // Picks the Elo tab of the tournament page, e.g. 42 gives
            // "/tournament?TournamentId=42&tab=Elo".
            return $"{PageRoutes.Tournament}?TournamentId={tournamentId}&tab=Elo";
        }
        
        public static string BuildTournamentAppealsUrl(int tournamentId)
        {
            return $"{PageRoutes.Tournament}?TournamentId={tournamentId}&tab=Appeals";
        }
        
        public static string BuildEloTopUrlWithHighlight(int? playerId, 
            MafiaEloType eloType,
            Regions? region = null, 
            int? page = null)
        {
            // eloType is always present and written as its numeric enum value; the other pairs are
            // added only when they carry something.
            var url = $"{PageRoutes.EloTop}?eloType={(int)eloType}";
            
            // Null and 0 both leave out playerId, so no player is highlighted.
            if (playerId.HasValue && playerId != 0)
                url += $"&playerId={playerId}";
                
            // A null region and Regions.Unknown both leave out the pair, so the page falls back to
            // whatever it does with no region.
            if (region != null && region != Regions.Unknown && region.HasValue)
                url += $"&region={(int)region}";
                
            // The pattern is false for null, and page 1 is left out too, so null and 1 give the
            // same link; page 3 adds "&page=3".
            if (page is > 1)
                url += $"&page={page}";
                
            return url;
        }
        
        public static string? BuildPlayerEloUrl(int playerId, 
            MafiaEloType selectedEloType = MafiaEloType.Default, 
            Regions? selectedRegion = null)
        {
            // A zero ID gives null instead of a link, so callers must handle a null result.
            if (playerId == 0) return null;
            
            // The tab is fixed to EloHistory, and the Elo type goes in as its numeric value.
            var url = $"{PageRoutes.PlayerStatistics}?playerId={playerId}&eloType={(int)selectedEloType}&tab=EloHistory";
            if (selectedRegion != null && selectedRegion != Regions.Unknown && selectedRegion.HasValue)
                url += $"&region={(int)selectedRegion}";
            return url;
        }

        public static string BuildCustomTopRatingViewUrl(CustomTopRatingQuery query)
        {
            // The serialized query is escaped so that characters such as '&', '=' or '?' inside it
            // stay within the single query value.
            var serialized = query.Serialize();
            return $"{CustomTopRatingViewer}?query={Uri.EscapeDataString(serialized)}";
        }

        public static string BuildPlayerGeneralStatisticsUrl(
            string playerId,
            IEnumerable<MafiaOrganizations>? organizations = null,
            DateTime? dateFrom = null,
            DateTime? dateTo = null,
            bool? online = null,
            PlayerStatisticsTab? tab = null,
            GamesStatus[]? gamesStatuses = null)
        {
            // tab is always written; a null tab becomes the enum's default value, written by name,
            // not by number.
            var url = $"{PageRoutes.PlayerStatistics}?tab={tab.GetValueOrDefault()}";
            if (!string.IsNullOrEmpty(playerId))
                url += $"&playerId={playerId}";
            
            // Organizations are joined by their enum names with commas; an empty but non-null
            // sequence still adds "&organizationsFilter=" with no value.
            if (organizations != null)
                url += "&organizationsFilter=" + string.Join(",", organizations);
            
            // Both date pairs are always present: a missing start falls back to
            // ConstantSQLs.MinPossibleGameDate and a missing end to today, each written as
            // yyyy-MM-dd.
            url +=  $"&dateFromFilter={dateFrom ?? ConstantSQLs.MinPossibleGameDate:yyyy-MM-dd}" +
                    $"&dateToFilter={dateTo ?? DateTime.Today:yyyy-MM-dd}";
            
            // A bool is written as "True" or "False".
            if (online.HasValue)
                    url += $"&online={online.Value}";
            // Statuses are sent as their numeric values, joined with commas; null and empty arrays
            // both leave the pair out.
            if (gamesStatuses is { Length: > 0 })
                    url += $"&gamesStatus={string.Join(',', gamesStatuses.Select(status => (int)status))}";
            
            return url;
        }

        public static string BuildComparePlayersUrl(
            int? playerId1 = null, 
            int? playerId2 = null,
            IEnumerable<MafiaOrganizations>? organizations = null,
            DateTime? dateFrom = null,
            DateTime? dateTo = null,
            bool? online = null,
            GamesStatus[]? gamesStatuses = null)
        {
            // The base path has no '?' here, so hasParams decides whether each pair starts with
            // '?' or '&'; for example, only playerId2 = 9 gives "/comparePlayers?player2Id=9".
            // Unlike the statistics builder, dates that are not given are left out instead of
            // filled with defaults.
            var url = ComparePlayers;
            var hasParams = false;
            
            if (playerId1.HasValue)
            {
                url += $"?playerId={playerId1}";
                hasParams = true;
            }
            
            if (playerId2.HasValue)
            {
                // The second player's key is player2Id, while the first player's key is playerId.
                url += $"{(hasParams ? "&" : "?")}player2Id={playerId2}";
                hasParams = true;
            }
            
            if (organizations != null)
            {
                url += $"{(hasParams ? "&" : "?")}organizationsFilter=" + string.Join(",", organizations);
                hasParams = true;
            }
            
            if (dateFrom.HasValue)
            {
                url += $"{(hasParams ? "&" : "?")}dateFromFilter={dateFrom:yyyy-MM-dd}";
                hasParams = true;
            }
            
            if (dateTo.HasValue)
            {
                url += $"{(hasParams ? "&" : "?")}dateToFilter={dateTo:yyyy-MM-dd}";
                hasParams = true;
            }
            
            if (online.HasValue)
            {
                url += $"{(hasParams ? "&" : "?")}online={online.Value}";
                hasParams = true;
            }

            // This is the last pair, so hasParams is not updated afterwards.
            if (gamesStatuses is { Length: > 0 })
                url += $"{(hasParams ? "&" : "?")}gamesStatus={string.Join(',', gamesStatuses.Select(status => (int)status))}";
            
            return url;
        }

        public static string BuildSearchGamesUrl(
            IEnumerable<MafiaOrganizations> organizationsFilter, 
            DateTime? dateFromFilter,
            DateTime? dateToFilter,
            int playerId,
            bool? online,
            AddPointsFilterEnum? addPointsFilterEnum, 
            List<MafiaRolesEnum> roles, 
            double addPoints = 0d, 
            bool? win = null, 
            bool? lx = null, 
            bool? sheriffKilled = null,
            int[]? slots = null,
            GamesStatus[]? gamesStatuses = null)
        {
            // Builds the base link with the six-parameter overload and hands it to the string
            // overload. Because of that, the caller's roles list is changed whenever sheriffKilled
            // is true.
            return BuildSearchGamesUrl(BuildSearchGamesUrl(organizationsFilter, dateFromFilter, dateToFilter, playerId, online, gamesStatuses), addPointsFilterEnum, roles, addPoints, win, lx, sheriffKilled, slots);
        }
        
        public static string BuildSearchGamesUrl(
            IEnumerable<MafiaOrganizations> organizationsFilter, 
            DateTime? dateFromFilter,
            DateTime? dateToFilter,
            int playerId,
            bool? online = null,
            GamesStatus[]? gamesStatuses = null)
        {
            // The keys are PascalCase, unlike the camelCase keys of the statistics builder, and
            // the '?' is always present, so every later addition here and in the extending
            // overloads starts with '&'.
            var url = $"{PageRoutes.Games}?" +
                                   $"OrganizationsFilter={string.Join(',', organizationsFilter)}" +
                                   $"&DateFromFilter={dateFromFilter ?? ConstantSQLs.MinPossibleGameDate:yyyy-MM-dd}" +
                                   $"&DateToFilter={dateToFilter ?? DateTime.Today:yyyy-MM-dd}" +
                                   $"&Player1Id={playerId}";
            if (online.HasValue)
                    url += $"&OnlineFilter={online.Value}";
            
            if (gamesStatuses is { Length: > 0 })
                    url += $"&GamesStatusFilter={string.Join(',', gamesStatuses.Select(status => (int)status))}";
            
            return url;
        }

        public static string BuildSearchGamesUrl(
            int player1Id,
            int player2Id,
            IEnumerable<MafiaRolesEnum>? player1Roles = null,
            IEnumerable<MafiaRolesEnum>? player2Roles = null,
            int[]? player1Slots = null,
            int[]? player2Slots = null)
        {
            // Both players are always present, even when an ID is 0.
            var url = $"{PageRoutes.Games}?" +
                                 $"Player1Id={player1Id}" +
                                 $"&Player2Id={player2Id}";
            
            // Null and empty role sets both leave out the pair. Role values are joined with no
            // separator, so values 1 and 3 give "Player1Roles=13".
            if (player1Roles is not null)
            {
                var roles = player1Roles.ToArray();
                if (roles.Length is not 0)
                    url += "&Player1Roles=" + string.Join(string.Empty, roles.Select(x => (int)x));
            }
            
            if (player2Roles is not null)
            {
                var roles = player2Roles.ToArray();
                if (roles.Length is not 0)
                    url += "&Player2Roles=" + string.Join(string.Empty, roles.Select(x => (int)x));
            }
            
            // Slots, unlike roles, are joined with commas.
            if (player1Slots is not null && player1Slots.Length > 0)
                url += "&Player1Slots=" + string.Join(",", player1Slots);
            
            if (player2Slots is not null && player2Slots.Length > 0)
                url += "&Player2Slots=" + string.Join(",", player2Slots);
            
            return url;
        }
        
        public static string BuildSearchGamesUrl(
            IEnumerable<MafiaOrganizations> organizationsFilter, 
            DateTime? dateFromFilter,
            DateTime? dateToFilter,
            int player1Id,
            int player2Id,
            bool? online = null,
            GamesStatus[]? gamesStatuses = null,
            IEnumerable<MafiaRolesEnum>? player1Roles = null,
            IEnumerable<MafiaRolesEnum>? player2Roles = null)
        {
            // Reuses the single-player base, so organizations and dates fall back to the same
            // defaults, then always adds Player2Id.
            var url = BuildSearchGamesUrl(organizationsFilter, dateFromFilter, dateToFilter, player1Id, online,
                gamesStatuses);
            
            url += $"&Player2Id={player2Id}";
            
            // A null role sequence becomes an empty array, so null and empty both skip the pair.
            var player1RolesArray = player1Roles?.ToArray() ?? [];
            if (player1RolesArray.Length is not 0)
                url += "&Player1Roles=" + string.Join(string.Empty, player1RolesArray.Select(x => (int)x));
            
            var player2RolesArray = player2Roles?.ToArray() ?? [];
            if (player2RolesArray.Length is not 0)
                url += "&Player2Roles=" + string.Join(string.Empty, player2RolesArray.Select(x => (int)x));
            
            return url;
        }

        public static string BuildSearchGamesUrl(
            string baseUrl,
            AddPointsFilterEnum? addPointsFilterEnum, 
            List<MafiaRolesEnum> roles, 
            double addPoints = 0d, 
            bool? win = null, 
            bool? lx = null, 
            bool? sheriffKilled = null,
            int[]? slots = null)
        {
            // Every addition below starts with '&', so baseUrl must already contain a '?'.
            var url = baseUrl;

            // This edits the caller's list in place, and List.Remove drops only the first match of
            // each role.
            if (sheriffKilled == true)
            {
                roles.Remove(MafiaRolesEnum.PlayerRed);
                roles.Remove(MafiaRolesEnum.PlayerBlack);
            }

            // Player1Roles is always added, even when roles is empty, which gives
            // "&Player1Roles=".
            url += "&Player1Roles=" + string.Join("", roles.Select(x => (int)x));
            
            if (addPointsFilterEnum != null)
                url += $"&Player1AddPointsIsGreater={addPointsFilterEnum}&Player1AddPoints={addPoints}";
            
            if (win != null)
                url += $"&Player1Win={win.Value}";

            if (lx != null)
                url += $"&Player1FirstBlood={lx.Value}";

            // A non-null sheriffKilled adds a second-player condition with Player2Id=0 and
            // Player2Roles=1, and sets Player2FirstBlood to match the flag; null adds nothing.
            if (sheriffKilled != null)
                if (sheriffKilled == true)
                    url += $"&Player2Id=0&Player2Roles=1&Player2FirstBlood=True";
                else
                    url += $"&Player2Id=0&Player2Roles=1&Player2FirstBlood=False";

            // Unlike the two-player overload, an empty but non-null slots array still adds an
            // empty "&Player1Slots=".
            if (slots != null)
                url += "&Player1Slots=" + string.Join(",", slots);
            
            return url;
        }
        
        /// <summary>
        /// The league ID is a path segment, so 3 gives "/league/3"; the two team builders below add
        /// the team ID as a second segment.
        /// </summary>
        public static string BuildFantasyLeagueUrl(int leagueId) => $"{FantasyLeague}/{leagueId}";

        public static string BuildFantasyTeamUrl(int leagueId, int teamId) => $"{FantasyTeam}/{leagueId}/{teamId}";
        
        public static string BuildFantasyTeamDetailsUrl(int leagueId, int teamId) =>
            $"{FantasyTeamDetails}/{leagueId}/{teamId}";
        
        public static string BuildReportViewerUrl(string reportName)
        {
            // A null, empty or whitespace name gives the bare viewer path; any other name is
            // escaped, so "Q1 sales" becomes "?name=Q1%20sales".
            if (string.IsNullOrWhiteSpace(reportName)) return ReportsView;
            return $"{ReportsView}?name={Uri.EscapeDataString(reportName)}";
        }
    }
}

// The stand-in's account functions: sign-in with the sign-in stand-in's tokens (stub-google:<email>,
// stub-telegram:<email>), provider linking, unlinking and merging, paid requests, billing (Stripe,
// WayForPay, manual, subscriptions: every card payment answers unpaid and nobody becomes premium),
// statistics reports, credit wallets, favourite players and the home page's latest tournaments.
using CalnoLix.Models;
using CalnoLix.Models.Commands;
using CalnoLix.Models.Commands.Payments;
using CalnoLix.Models.Commands.Telemetry;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.PaidRequests;
using CalnoLix.Models.DTOs.Payments;
using CalnoLix.Models.DTOs.Quiz;
using CalnoLix.Models.DTOs.TournamentSummary;
using CalnoLix.Models.Queries.Tournaments;
using CalnoLix.Models.DTOs.User;
using CalnoLix.Models.Queries.Players;
using CalnoLix.Models.Queries.Quiz;
using CalnoLix.Models.QueryResults;

namespace CalnoLix.Api;

public partial class Functions
{
    private const string Unpaid = "Оплата не подтверждена: платёж не получен (биллинг стенда отвечает «не оплачено»).";

    partial void AddAccountFunctions()
    {
        // Sign-in and account linking.
        table["google_sign_in"] = request => SignIn("google", request.Body<GoogleSignInCommand>().IdToken);
        table["telegram_sign_in"] = request => SignIn("telegram", request.Body<TelegramSignInCommand>().IdToken);
        table["telegram_o_auth_exchange"] = request =>
        {
            // The sign-in stand-in puts its token in the redirect's code.
            var code = request.Body<TelegramOAuthExchangeCommand>().Code;
            return StubTokenEmail("telegram", code) is null
                ? Results.BadRequest("Неверный код Telegram.")
                : new TelegramOAuthExchangeResultDto { IdToken = code };
        };
        table["get_account_link_status"] = request =>
            AccountCurrentUser(request) is { } user ? LinkStatus(user) : Results.Unauthorized();
        table["account_link_provider"] = request => LinkProvider(request, request.Body<AccountLinkProviderCommand>());
        table["account_confirm_merge"] = request => ConfirmMerge(request, request.Body<AccountConfirmMergeCommand>());
        table["account_unlink_provider"] = request =>
        {
            var user = AccountCurrentUser(request);
            if (user is null) return Results.Unauthorized();
            var provider = request.Body<AccountUnlinkProviderCommand>().Provider.ToLowerInvariant();
            // Telegram may go only while another way to sign in remains.
            if (!LinkStatus(user).CanUnlinkTelegram && provider == "telegram")
                return Results.BadRequest("Нельзя отвязать единственный способ входа.");
            store.AccountLinks.RemoveAll(l => l.Uid == user.Uid && l.Provider == provider);
            return user;
        };

        // Subscriptions and payments: nothing is ever paid.
        table["subscribe_user"] = _ => Results.Text(Unpaid, statusCode: StatusCodes.Status402PaymentRequired);
        table["payments_start_stripe_checkout"] = request =>
        {
            var command = request.Body<StartStripePaymentCommand>();
            if (string.IsNullOrWhiteSpace(command.UserEmail) || string.IsNullOrWhiteSpace(command.SuccessUrl))
                return Results.BadRequest("Не хватает параметров для оплаты.");
            // Stripe normally fills the {CHECKOUT_SESSION_ID} placeholder itself when it redirects
            // after checkout. This stub makes its own session id and puts it into the success URL
            // at once, so no Stripe page is ever shown.
            var checkout = StartCheckout("stripe", "cs_stub_", command.Kind, command.UserEmail, command.PayloadJson);
            // The stand-in's checkout is left at once without paying: back to the success URL.
            return new StartStripePaymentResultDto { CheckoutUrl = command.SuccessUrl.Replace("{CHECKOUT_SESSION_ID}", checkout.Id) };
        };
        table["payments_finalize_stripe_checkout"] = request =>
            FinalizeCheckout("stripe", request.Body<FinalizeStripePaymentCommand>().StripeCheckoutSessionId);
        table["payments_start_wayforpay_checkout"] = request =>
        {
            var command = request.Body<StartWayForPayPaymentCommand>();
            if (string.IsNullOrWhiteSpace(command.UserEmail) || string.IsNullOrWhiteSpace(command.SuccessUrl))
                return Results.BadRequest("Не хватает параметров для оплаты.");
            var checkout = StartCheckout("wayforpay", "wfp_stub_", command.Kind, command.UserEmail, command.PayloadJson);
            // The form posts straight back to the return address (/api/wayforpay/return), as
            // WayForPay does after a payment page that was left unpaid.
            var returnUrl = command.SuccessUrl.Replace("__ORDER_REFERENCE__", checkout.Id);
            return new StartWayForPayPaymentResultDto
            {
                PaymentUrl = returnUrl,
                OrderReference = checkout.Id,
                FormFields = new()
                {
                    ["merchantAccount"] = "stand_in",
                    ["orderReference"] = checkout.Id,
                    ["productName"] = command.Kind,
                    ["returnUrl"] = returnUrl,
                },
            };
        };
        table["payments_finalize_wayforpay_checkout"] = request =>
            FinalizeCheckout("wayforpay", request.Body<FinalizeWayForPayPaymentCommand>().OrderReference);
        table["payments_create_manual_payment"] = request =>
        {
            // A manual transfer is only recorded for an admin to check; it fulfils nothing here.
            var command = request.Body<CreateManualPaymentCommand>();
            if (string.IsNullOrWhiteSpace(command.UserEmail))
                return new CreateManualPaymentResultDto { Success = false, Message = "Пользователь не авторизован." };
            store.ManualPayments.Add(command);
            return new CreateManualPaymentResultDto { Success = true };
        };

        // Paid requests.
        table["create_paid_request"] = request =>
        {
            var paid = request.Body<PaidRequestModelDto>();
            if (string.IsNullOrWhiteSpace(paid.Author)) return Results.BadRequest("Не указан автор запроса.");
            // An order stays unpaid until an admin confirms the transfer, whatever status it is sent with.
            paid.Status = PaidRequestStatus.NotPaid;
            store.PaidRequests.Add(paid);
            return paid;
        };
        table["select_paid_requests_by_filter"] = request =>
        {
            var filter = request.Body<SelectPaidRequestsFilterDto>();
            return store.PaidRequests
                .Where(p => string.Equals(p.Author, filter.Author, StringComparison.OrdinalIgnoreCase))
                .Where(p => string.IsNullOrEmpty(filter.Filter) || p.RequestFilter == filter.Filter)
                .OrderByDescending(p => p.Created)
                .ToList();
        };
        table["delete_paid_request"] = request =>
        {
            var paid = request.Body<PaidRequestModelDto>();
            var removed = store.PaidRequests.RemoveAll(p =>
                string.Equals(p.Author, paid.Author, StringComparison.OrdinalIgnoreCase) &&
                p.RequestFilter == paid.RequestFilter && p.RequestType == paid.RequestType);
            return removed == 0 ? Results.NotFound("Запрос не найден.") : removed;
        };

        // Reports and wallet.
        table["select_all_general_statistics_reports"] = _ =>
            new SelectAllGeneralStatisticsReportsQueryResult { Reports = store.Reports.ToList() };
        table["log_report_open"] = request =>
        {
            var open = request.Body<LogReportOpenCommand>().Payload;
            store.ReportOpens.Add(open);
            Console.WriteLine($"report open #{store.ReportOpens.Count}: {open.ReportName} by {open.UserEmail}");
            return store.ReportOpens.Count;
        };
        table["get_user_credit_wallet"] = request =>
        {
            var email = request.Body<GetUserCreditWalletQuery>().CurrentUserEmail ?? request.Email;
            var wallet = store.CreditWallets.FirstOrDefault(w => string.Equals(w.UserEmail, email, StringComparison.OrdinalIgnoreCase));
            var entries = wallet?.Entries.OrderByDescending(e => e.CreatedAtUtc).ToList() ?? new();
            return new UserCreditWalletDto { UserEmail = email ?? string.Empty, Balance = entries.Sum(e => e.CreditsAmount), Entries = entries };
        };

        // Favourite players (home page, subscribers).
        table["select_favorite_players"] = request =>
        {
            var email = request.Body<SelectFavoritePlayersQuery>().Email;
            return new SelectFavoritePlayersQueryResult { FavoritePlayers = FavoritePlayerIds(email).Select(store.MainInfo).ToList() };
        };
        table["add_favorite_player"] = request =>
        {
            var command = request.Body<AddFavoritePlayerCommand>();
            if (string.IsNullOrWhiteSpace(command.Email)) return Results.BadRequest("Не указан пользователь.");
            var key = store.FavoritePlayers.Keys.FirstOrDefault(k => string.Equals(k, command.Email, StringComparison.OrdinalIgnoreCase)) ?? command.Email;
            var list = store.FavoritePlayers.TryGetValue(key, out var existing) ? existing : store.FavoritePlayers[key] = new();
            // A toggle: a player already there is removed.
            if (!list.Remove(command.FavouritePlayerId)) list.Add(command.FavouritePlayerId);
            return list.Count;
        };
        table["get_favourite_player_statistics"] = request => FavouriteStatistics(request.Body<GetFavouritePlayerStatisticsQuery>().PlayerId);

        // Home: the latest played tournament of each organization, newest first.
        table["tournaments_select_last_for_each_org"] = _ =>
        {
            var played = store.Games.Select(g => g.TournamentId).ToHashSet();
            return store.Tournaments
                .Where(t => played.Contains(t.Id) && t.Canceled != true && t.Date <= DateTime.Now)
                .GroupBy(t => t.Org)
                .Select(g => g.OrderByDescending(t => t.Date).First())
                .OrderByDescending(t => t.Date)
                .Select(TournamentSummaryOf)
                .ToList();
        };
    }

    /// <summary>
    /// The tournament page's own summary (get_tournament_summary), so the home cards show the same
    /// figures.
    /// </summary>
    private TournamentSummaryDto TournamentSummaryOf(MafiaTournamentDto tournament)
    {
        var body = System.Text.Json.JsonSerializer.Serialize(new GetTournamentSummaryQuery { TournamentId = tournament.Id });
        var result = (GetTournamentSummaryQueryResult)table["get_tournament_summary"](new Request(body, new DefaultHttpContext()))!;
        return result.Summary;
    }

    private static string? StubTokenEmail(string provider, string? token)
    {
        var prefix = "stub-" + provider + ":";
        if (token is null || !token.StartsWith(prefix, StringComparison.Ordinal)) return null;
        var email = token[prefix.Length..].Trim();
        return email.Contains('@') ? email : null;
    }

    private UserDto? AccountUserByEmail(string? email) =>
        string.IsNullOrWhiteSpace(email) ? null : store.Users.FirstOrDefault(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));

    private UserDto? AccountCurrentUser(Request request) => AccountUserByEmail(request.Email);

    private Store.AccountLink? StubProviderLink(string provider, string providerUserId) =>
        store.AccountLinks.FirstOrDefault(l => l.Provider == provider && string.Equals(l.ProviderUserId, providerUserId, StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// The user the provider account is linked to, else the user with that e-mail, else a new plain
    /// user; the provider account ends up linked to the user.
    /// </summary>
    private object SignIn(string provider, string? token)
    {
        var email = StubTokenEmail(provider, token);
        if (email is null) return Results.Text("Неверный токен входа.", statusCode: StatusCodes.Status401Unauthorized);

        var link = StubProviderLink(provider, email);
        var user = (link is null ? null : store.Users.FirstOrDefault(u => u.Uid == link.Uid)) ?? AccountUserByEmail(email);
        if (user is null)
        {
            user = new UserDto("USER_" + Guid.NewGuid().ToString("N")[..12].ToUpperInvariant(), email, UserRoles.User);
            store.Users.Add(user);
        }

        if (link is null) AddLink(user, provider, email);
        return user;
    }

    private void AddLink(UserDto user, string provider, string providerUserId, string? username = null)
    {
        store.AccountLinks.RemoveAll(l => l.Uid == user.Uid && l.Provider == provider);
        store.AccountLinks.Add(new Store.AccountLink
        {
            Uid = user.Uid,
            Provider = provider,
            ProviderUserId = providerUserId,
            Username = provider == "telegram" ? username ?? "@" + providerUserId.Split('@')[0] : null,
        });
    }

    private GetAccountLinkStatusQueryResult LinkStatus(UserDto user)
    {
        var links = store.AccountLinks.Where(l => l.Uid == user.Uid).ToList();
        var telegram = links.FirstOrDefault(l => l.Provider == "telegram");
        var google = links.Any(l => l.Provider == "google");
        return new GetAccountLinkStatusQueryResult
        {
            IsGoogleLinked = google,
            IsTelegramLinked = telegram is not null,
            TelegramUsername = telegram?.Username,
            CanUnlinkTelegram = telegram is not null && google,
        };
    }

    private object LinkProvider(Request request, AccountLinkProviderCommand command)
    {
        var user = AccountCurrentUser(request);
        if (user is null) return Results.Unauthorized();
        var provider = command.Provider.ToLowerInvariant();
        var providerUserId = StubTokenEmail(provider, command.IdToken);
        if (providerUserId is null) return Results.Text("Неверный токен входа.", statusCode: StatusCodes.Status401Unauthorized);

        // The provider account belongs to another user when it is linked there, or when that user
        // signs in with the same e-mail: then the user picks which account to keep.
        var link = StubProviderLink(provider, providerUserId);
        var other = link is not null ? store.Users.FirstOrDefault(u => u.Uid == link.Uid) : AccountUserByEmail(providerUserId);
        if (other is not null && other.Uid != user.Uid)
        {
            return new ProviderLinkResultDto
            {
                MergeRequired = true,
                Provider = provider,
                ProviderUserId = providerUserId,
                ProviderUsername = link?.Username,
                Preview = new AccountMergePreviewDto
                {
                    CurrentAccountEmail = user.Email,
                    CurrentAccountDisplayName = user.Email,
                    CurrentAccountData = AccountData(user),
                    OtherAccountEmail = other.Email,
                    OtherAccountDisplayName = link?.Username ?? other.Email,
                    OtherAccountData = AccountData(other),
                },
            };
        }

        if (link is null) AddLink(user, provider, providerUserId);
        return new ProviderLinkResultDto { Provider = provider, ProviderUserId = providerUserId, User = user };
    }

    /// <summary>
    /// Keeps one of the two accounts: it gets the provider account and the other's links; the other
    /// account is removed with its site data, as the merge dialog warns (an admin account is never
    /// removed).
    /// </summary>
    private object ConfirmMerge(Request request, AccountConfirmMergeCommand command)
    {
        var user = AccountCurrentUser(request);
        if (user is null) return Results.Unauthorized();
        var provider = command.Provider.ToLowerInvariant();
        var link = StubProviderLink(provider, command.ProviderUserId);
        var other = link is not null ? store.Users.FirstOrDefault(u => u.Uid == link.Uid) : AccountUserByEmail(command.ProviderUserId);
        if (other is null || other.Uid == user.Uid)
        {
            AddLink(user, provider, command.ProviderUserId, command.ProviderUsername);
            return user;
        }

        var (kept, dropped) = command.KeepCurrentAccount ? (user, other) : (other, user);
        foreach (var moved in store.AccountLinks.Where(l => l.Uid == dropped.Uid).ToList())
        {
            if (store.AccountLinks.Any(l => l.Uid == kept.Uid && l.Provider == moved.Provider && moved.Provider != provider))
                store.AccountLinks.Remove(moved);
            else
                moved.Uid = kept.Uid;
        }

        AddLink(kept, provider, command.ProviderUserId, command.ProviderUsername ?? link?.Username);
        if (dropped.Role == UserRoles.Admin) return kept;
        store.Users.Remove(dropped);
        store.FantasyTeams.RemoveAll(t => SameFantasyEmail(t.UserEmail, dropped.Email));
        store.FavoritePlayers.Remove(store.FavoritePlayers.Keys.FirstOrDefault(k => string.Equals(k, dropped.Email, StringComparison.OrdinalIgnoreCase)) ?? dropped.Email);
        store.CreditWallets.RemoveAll(w => string.Equals(w.UserEmail, dropped.Email, StringComparison.OrdinalIgnoreCase));
        store.PlayerCustomizations.RemoveAll(c => string.Equals(c.CurrentUserEmail, dropped.Email, StringComparison.OrdinalIgnoreCase));
        store.PaidRequests.RemoveAll(p => string.Equals(p.Author, dropped.Email, StringComparison.OrdinalIgnoreCase));
        return kept;
    }

    private List<AccountDataItemDto> AccountData(UserDto user)
    {
        var wallet = store.CreditWallets.FirstOrDefault(w => string.Equals(w.UserEmail, user.Email, StringComparison.OrdinalIgnoreCase));
        return new List<AccountDataItemDto>
        {
            new() { Storage = "dyn.MafiaPlayerFavourites", Count = FavoritePlayerIds(user.Email).Count },
            new() { Storage = "fantasy.FantasyLeagueUser", Count = store.FantasyTeams.Count(t => SameFantasyEmail(t.UserEmail, user.Email)) },
            new() { Storage = "dyn.MafiaPlayerCustomization", Count = store.PlayerCustomizations.Count(c => string.Equals(c.CurrentUserEmail, user.Email, StringComparison.OrdinalIgnoreCase)) },
            new() { Storage = "dyn.UserCreditLedger", Count = wallet?.Entries.Count ?? 0 },
            new() { Storage = "PaidRequests", Count = store.PaidRequests.Count(p => string.Equals(p.Author, user.Email, StringComparison.OrdinalIgnoreCase)) },
        }.Where(i => i.Count > 0).ToList();
    }

    private Store.Checkout StartCheckout(string provider, string prefix, string kind, string email, string? payload)
    {
        var checkout = new Store.Checkout
        {
            Id = prefix + (store.Checkouts.Count + 1).ToString("D4"),
            Provider = provider,
            Kind = kind,
            UserEmail = email,
            PayloadJson = payload,
        };
        store.Checkouts.Add(checkout);
        return checkout;
    }

    private object FinalizeCheckout(string provider, string id)
    {
        var checkout = store.Checkouts.FirstOrDefault(c => c.Provider == provider && c.Id == id);
        return checkout is null
            ? Results.Text("Платёж не найден.", statusCode: StatusCodes.Status404NotFound)
            : Results.Text(Unpaid, statusCode: StatusCodes.Status402PaymentRequired);
    }

    private List<int> FavoritePlayerIds(string? email) =>
        store.FavoritePlayers.FirstOrDefault(f => string.Equals(f.Key, email, StringComparison.OrdinalIgnoreCase)).Value ?? new();

    /// <summary>
    /// Current total (all-time) and season (one-year) Elo with positions, changes over the last 7
    /// and 30 days from the seeded Elo rows, and the best red and black games of those periods.
    /// </summary>
    private FavouritePlayerStatisticsDto FavouriteStatistics(int playerId)
    {
        var now = DateTime.Now;
        var result = new FavouritePlayerStatisticsDto { Player = store.MainInfo(playerId) };

        (decimal? Elo, int? Position) Current(MafiaEloType type, DateTime until)
        {
            var latest = store.EloRows.Where(r => r.EloType == type && r.Tournament.Date <= until)
                .GroupBy(r => r.PlayerInfo.PlayerId)
                .Select(g => (Id: g.Key, Elo: g.OrderBy(r => r.Tournament.Date).Last().EloAfter))
                .OrderByDescending(x => x.Elo).ToList();
            var index = latest.FindIndex(x => x.Id == playerId);
            return index < 0 ? (null, null) : (latest[index].Elo, index + 1);
        }

        List<FavouritePlayerTournamentResultDto> Changes(MafiaEloType type, DateTime from) =>
            store.EloRows.Where(r => r.EloType == type && r.PlayerInfo.PlayerId == playerId && r.Tournament.Date > from && r.Tournament.Date <= now)
                .OrderBy(r => r.Tournament.Date)
                .Select(r => new FavouritePlayerTournamentResultDto
                {
                    TournamentName = r.Tournament.Name,
                    TournamentPlace = r.Place,
                    ParticipantsCount = r.PlayersCount,
                    EloChange = r.EloDiff,
                }).ToList();

        void Fill(MafiaEloType type, Action<decimal?, int?> current, Action<decimal?, int?, List<FavouritePlayerTournamentResultDto>> week,
            Action<decimal?, int?, List<FavouritePlayerTournamentResultDto>> month)
        {
            var (elo, position) = Current(type, now);
            current(elo, position);
            foreach (var (days, set) in new[] { (7, week), (30, month) })
            {
                var changes = Changes(type, now.AddDays(-days));
                var before = Current(type, now.AddDays(-days)).Position;
                set(changes.Count == 0 ? null : changes.Sum(c => c.EloChange), before is null || position is null ? null : before - position, changes);
            }
        }

        Fill(MafiaEloType.AllTimeV2,
            (e, p) => { result.CurrentEloTotal = e; result.CurrentEloTotalPosition = p; },
            (c, p, t) => { result.EloTotalLastWeekChange = c; result.EloTotalPositionLastWeekChange = p; result.EloTotalLastWeekChangeTournaments = t; },
            (c, p, t) => { result.EloTotalLastMonthChange = c; result.EloTotalPositionLastMonthChange = p; result.EloTotalLastMonthChangeTournaments = t; });
        Fill(MafiaEloType.OneYearV2,
            (e, p) => { result.CurrentEloSeason = e; result.CurrentEloSeasonPosition = p; },
            (c, p, t) => { result.EloSeasonLastWeekChange = c; result.EloSeasonPositionLastWeekChange = p; result.EloSeasonLastWeekChangeTournaments = t; },
            (c, p, t) => { result.EloSeasonLastMonthChange = c; result.EloSeasonPositionLastMonthChange = p; result.EloSeasonLastMonthChangeTournaments = t; });

        MafiaGameDto? Best(int days, bool red) => store.Games
            .Where(g => store.Tournament(g.TournamentId)?.Date > now.AddDays(-days))
            .Select(g => (Game: g, Seat: g.Players.FirstOrDefault(p => p.Player.PlayerId == playerId)))
            .Where(x => x.Seat is not null && (x.Seat.Role is MafiaRolesEnum.Citizen or MafiaRolesEnum.Sheriff) == red)
            .OrderByDescending(x => x.Seat!.BasePoints.GetValueOrDefault() + x.Seat.AddPoints.GetValueOrDefault())
            .Select(x => x.Game).FirstOrDefault();

        result.BestGameRedTwoWeeks = Best(14, true);
        result.BestGameBlackTwoWeeks = Best(14, false);
        result.BestGameRedLastMonth = Best(30, true);
        result.BestGameBlackLastMonth = Best(30, false);
        return result;
    }
}

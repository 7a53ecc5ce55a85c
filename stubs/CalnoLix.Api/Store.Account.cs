// The stand-in's account data: which sign-in providers each user has linked, paid requests,
// started (never paid) checkouts and manual payments, statistics reports and their opens, credit
// wallets, favourite players and the client error reports. Seeded under the account keys of
// seed.json (accountLinks, paidRequests, reports, creditWallets, favoritePlayers).
using CalnoLix.Models.Commands.Payments;
using CalnoLix.Models.Commands.Telemetry;
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.PaidRequests;
using CalnoLix.Models.DTOs.Quiz;
using System.Text.Json;

namespace CalnoLix.Api;

public partial class Store
{
    /// <summary>
    /// One sign-in provider account linked to a user; the stand-in's provider id is the e-mail typed
    /// into the sign-in stand-in.
    /// </summary>
    public List<AccountLink> AccountLinks { get; set; } = new();

    public List<PaidRequestModelDto> PaidRequests { get; set; } = new();

    public List<BlobInfoDto> Reports { get; set; } = new();

    public List<ReportOpenDto> ReportOpens { get; set; } = new();

    public List<UserCreditWalletDto> CreditWallets { get; set; } = new();

    /// <summary>User e-mail → favourite player ids.</summary>
    public Dictionary<string, List<int>> FavoritePlayers { get; set; } = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>Card checkouts (Stripe sessions, WayForPay orders) that were started; none is ever paid.</summary>
    public List<Checkout> Checkouts { get; set; } = new();

    public List<CreateManualPaymentCommand> ManualPayments { get; set; } = new();

    /// <summary>Reports posted to log_client_error, as sent.</summary>
    public List<JsonElement> ClientErrors { get; set; } = new();

    public class AccountLink
    {
        public string Uid { get; set; } = string.Empty;

        /// <summary>"google" or "telegram".</summary>
        public string Provider { get; set; } = string.Empty;

        public string ProviderUserId { get; set; } = string.Empty;

        public string? Username { get; set; }
    }

    public class Checkout
    {
        public string Id { get; set; } = string.Empty;
        public string Provider { get; set; } = string.Empty;
        public string Kind { get; set; } = string.Empty;
        public string UserEmail { get; set; } = string.Empty;
        public string? PayloadJson { get; set; }
        public string Status { get; set; } = "unpaid";
    }
}

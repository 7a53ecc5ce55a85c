namespace CalnoLix.Models.QueryResults;

public class GetAccountLinkStatusQueryResult
{
    public bool IsGoogleLinked { get; set; }
    public bool IsTelegramLinked { get; set; }
    public string? TelegramUsername { get; set; }

    /// <summary>
    /// Telegram may be unlinked only while another way to sign in remains.
    /// </summary>
    public bool CanUnlinkTelegram { get; set; }
}

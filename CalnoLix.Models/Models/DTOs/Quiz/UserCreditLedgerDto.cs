namespace CalnoLix.Models.DTOs.Quiz;

/// <summary>One credit award in a user's wallet.</summary>
public class UserCreditLedgerDto
{
    public UserCreditSourceType SourceType { get; set; }

    /// <summary>Quiz league the credits came from, if any.</summary>
    public string? LeagueName { get; set; }

    public string Reason { get; set; } = string.Empty;

    public int CreditsAmount { get; set; }

    public DateTime CreatedAtUtc { get; set; }
}

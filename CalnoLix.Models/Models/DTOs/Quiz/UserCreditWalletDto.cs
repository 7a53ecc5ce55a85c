/*
 * A user's credit wallet: the current Balance together with the list of credit awards behind it.
 */
namespace CalnoLix.Models.DTOs.Quiz;

public class UserCreditWalletDto
{
    public string UserEmail { get; set; } = string.Empty;

    public int Balance { get; set; }

    /// <summary>Credits earned, newest first.</summary>
    public List<UserCreditLedgerDto> Entries { get; set; } = new();
}

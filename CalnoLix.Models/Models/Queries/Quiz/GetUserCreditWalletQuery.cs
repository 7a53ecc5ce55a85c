/*
 * Names one user's wallet by CurrentUserEmail, which may stay null.
 */
namespace CalnoLix.Models.Queries.Quiz;

public class GetUserCreditWalletQuery : IQuery
{
    public string? CurrentUserEmail { get; set; }
}

namespace CalnoLix.Models.Queries.Quiz;

public class GetUserCreditWalletQuery : IQuery
{
}

namespace CalnoLix.Models.Queries;

public class GetAccountLinkStatusQuery : IQuery
{
}

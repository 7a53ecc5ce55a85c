namespace CalnoLix.Models.Queries.TierList;

public class GetTierListDetailsQuery : IQuery
{
}

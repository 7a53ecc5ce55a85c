namespace CalnoLix.Models.Queries.Pairwise;

public class GetPairwisePollDetailsQuery : IQuery
{
}

namespace CalnoLix.Models.Queries.Pairwise;

public class GetPoolPreviewQuery : IQuery
{
}

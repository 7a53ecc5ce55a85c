namespace CalnoLix.Models.Queries.Elo;

public class SelectEloBucketsQuery : IQuery
{
}

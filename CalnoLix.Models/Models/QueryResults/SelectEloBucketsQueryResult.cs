/*
 * Holds the Elo buckets of a query, starting as an empty list.
 */
namespace CalnoLix.Models.QueryResults;

public class SelectEloBucketsQueryResult
{
    public List<EloBucketDto> EloBuckets { get; set; } = new();
}

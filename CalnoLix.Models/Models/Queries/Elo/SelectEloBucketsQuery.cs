using CalnoLix.Utils;

namespace CalnoLix.Models.Queries.Elo;

/// <summary>
/// The distribution of an Elo top in BucketCount equal ranges, counting only players with at least
/// MinGamesCount games.
/// </summary>
public class SelectEloBucketsQuery : IQuery
{
    public SelectEloBucketsQuery()
    {
    }

    public SelectEloBucketsQuery(MafiaEloType eloType, Regions? region, int bucketCount, int minGamesCount)
    {
        EloType = eloType;
        Region = region;
        BucketCount = bucketCount;
        MinGamesCount = minGamesCount;
    }

    public MafiaEloType EloType { get; set; }
    public Regions? Region { get; set; }
    public int BucketCount { get; set; }
    public int MinGamesCount { get; set; }
}

using CalnoLix.Models.DTOs;

namespace CalnoLix.Models.QueryResults;

/// <summary>
/// One Elo range [BucketStart, BucketStart + BucketSize) of a top, with a few random players from it.
/// </summary>
public class EloBucketDto
{
    public decimal BucketStart { get; set; }
    public decimal BucketSize { get; set; }
    public int NumberOfPlayersInBucket { get; set; }
    public List<MafiaPlayerInfoDto> TopPlayersInTheBucket { get; set; } = new();
}

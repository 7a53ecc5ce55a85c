namespace CalnoLix.Models.DTOs.GlobalStatistics;

/// <summary>
/// Percentile thresholds of a global statistic: TopN is the value a player must reach to be in the
/// best N% of players. The value of each member is its percentage, so ordering by value runs from
/// the best group to the worst.
/// The other names are aliases of the same thresholds: the rank letters of the rank scale
/// (Legendary = Top1 ... ERank = Top90, FRank = Top100, the band below every threshold) and the
/// "Bottom" labels of the lower thresholds. Each alias is declared right after its TopN name, so
/// the values stay in ascending declaration order and ToString() gives the TopN name.
/// </summary>
public enum GlobalStatisticsTopEnum
{
    Top1 = 1,
    Legendary = Top1,
    Top5 = 5,
    Superior = Top5,
    Top10 = 10,
    ARank = Top10,
    Top25 = 25,
    BRank = Top25,
    Top50 = 50,
    CRank = Top50,
    Top75 = 75,
    DRank = Top75,
    Bottom75 = Top75,
    Top90 = 90,
    ERank = Top90,
    Bottom90 = Top90,
    Top100 = 100,
    FRank = Top100,
    Percent100 = Top100
}

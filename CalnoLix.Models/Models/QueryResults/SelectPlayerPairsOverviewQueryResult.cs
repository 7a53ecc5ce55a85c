namespace CalnoLix.Models.QueryResults;

public class SelectPlayerPairsOverviewQueryResult
{
}

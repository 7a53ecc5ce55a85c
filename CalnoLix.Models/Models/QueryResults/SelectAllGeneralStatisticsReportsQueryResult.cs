namespace CalnoLix.Models.QueryResults;

public class SelectAllGeneralStatisticsReportsQueryResult
{
}

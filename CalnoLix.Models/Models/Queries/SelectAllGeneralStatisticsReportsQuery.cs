namespace CalnoLix.Models.Queries;

public class SelectAllGeneralStatisticsReportsQuery : IQuery
{
}

namespace CalnoLix.Models.Queries;

/// <summary>
/// All published general statistics reports.
/// </summary>
public class SelectAllGeneralStatisticsReportsQuery : IQuery
{
}

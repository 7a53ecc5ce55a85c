namespace CalnoLix.Models.Queries;

/// <summary>
/// The site-wide statistics that players' figures are compared with.
/// </summary>
public class GetGlobalStatisticsQuery : IQuery
{
}

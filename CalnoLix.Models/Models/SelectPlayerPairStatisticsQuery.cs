using CalnoLix.Models.Queries;

namespace CalnoLix.Models;

public class SelectPlayerPairStatisticsQuery : IQuery
{
}

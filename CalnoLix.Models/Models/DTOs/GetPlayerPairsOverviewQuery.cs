using CalnoLix.Models.Queries;
namespace CalnoLix.Models.DTOs;

public class GetPlayerPairsOverviewQuery : IQuery
{
}

namespace CalnoLix.Models.Queries;

public class GetPlayerInfoByIdQuery : IQuery
{
}

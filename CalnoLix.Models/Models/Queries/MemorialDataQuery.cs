namespace CalnoLix.Models.Queries;

public class MemorialDataQuery : IQuery
{
}

namespace CalnoLix.Models.Queries;

public class SupportUsOpenQuery : IQuery
{
}

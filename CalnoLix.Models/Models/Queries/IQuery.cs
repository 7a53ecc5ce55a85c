namespace CalnoLix.Models.Queries;

public interface IQuery
{
}

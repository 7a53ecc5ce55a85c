namespace CalnoLix.Models.Queries;

public class GetPlayerCustomizationQuery : IQuery
{
}

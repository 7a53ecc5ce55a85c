namespace CalnoLix.Models.Queries.NicknameRegistry;

public class SelectNicknameRegistryIssuesQuery : IQuery
{
}

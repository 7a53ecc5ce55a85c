namespace CalnoLix.Models.Commands;

public class ResolveNicknameRegistryIssueCommand : ICommand
{
}

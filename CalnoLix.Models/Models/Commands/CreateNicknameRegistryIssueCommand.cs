namespace CalnoLix.Models.Commands;

public class CreateNicknameRegistryIssueCommand : ICommand
{
}

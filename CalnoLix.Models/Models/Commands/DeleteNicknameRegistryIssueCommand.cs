namespace CalnoLix.Models.Commands;

public class DeleteNicknameRegistryIssueCommand : ICommand
{
}

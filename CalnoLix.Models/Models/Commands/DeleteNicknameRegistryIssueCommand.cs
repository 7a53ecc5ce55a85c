/*
 * Identifies the nickname registry issue to delete by its id.
 */
namespace CalnoLix.Models.Commands;

public class DeleteNicknameRegistryIssueCommand : ICommand
{
    public int Id { get; set; }
}

/*
 * Marks the nickname registry issue with this id as resolved.
 */
namespace CalnoLix.Models.Commands;

public class ResolveNicknameRegistryIssueCommand : ICommand
{
    public int Id { get; set; }
}

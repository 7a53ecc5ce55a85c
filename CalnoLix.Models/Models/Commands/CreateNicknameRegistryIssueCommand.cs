using CalnoLix.Utils;

namespace CalnoLix.Models.Commands;

/// <summary>
/// Reports a problem with a player's accounts for the admins to resolve: a wrong player, an account
/// to delete (<see cref="PlayerInfoId"/>) or an account to add (<see cref="AccountUrl"/>).
/// </summary>
public class CreateNicknameRegistryIssueCommand : ICommand
{
    public NicknameRegistryIssueType IssueType { get; set; }

    public int PlayerId { get; set; }

    public int? PlayerInfoId { get; set; }

    public string? AccountUrl { get; set; }

    public string? AvatarUrl { get; set; }

    public string? Author { get; set; }
}

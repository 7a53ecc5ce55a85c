namespace CalnoLix.Models;

/// <summary>What a nickname-registry request asks the admins to do with a player's accounts.</summary>
public enum NicknameRegistryIssueType
{
    /// <summary>Add an account (given by its URL) to the player, or clarify it.</summary>
    AddOrClarify = 0,
    AddingProfile = AddOrClarify,

    /// <summary>Remove an account from the player, or clarify it.</summary>
    DeleteOrClarify = 1,
    DeletingProfile = DeleteOrClarify,

    /// <summary>The card shows the wrong player.</summary>
    WrongPlayer = 2,
}

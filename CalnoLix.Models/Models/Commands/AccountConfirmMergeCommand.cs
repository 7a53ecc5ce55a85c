namespace CalnoLix.Models.Commands;

/// <summary>
/// Links the provider account after the user chose which of the two accounts to keep.
/// </summary>
public class AccountConfirmMergeCommand : ICommand
{
    public string Provider { get; set; } = string.Empty;

    public string ProviderUserId { get; set; } = string.Empty;

    public string? ProviderUsername { get; set; }

    /// <summary>true: keep the signed-in account; false: keep the one the provider belongs to.</summary>
    public bool KeepCurrentAccount { get; set; }
}

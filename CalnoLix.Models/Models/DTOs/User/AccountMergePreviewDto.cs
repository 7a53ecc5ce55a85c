namespace CalnoLix.Models.DTOs.User;

/// <summary>
/// The two accounts a provider link would join, shown so that the user picks the one to keep.
/// </summary>
public class AccountMergePreviewDto
{
    public string? CurrentAccountEmail { get; set; }

    public string? CurrentAccountDisplayName { get; set; }

    public List<AccountDataItemDto> CurrentAccountData { get; set; } = new();

    public string? OtherAccountEmail { get; set; }

    public string? OtherAccountDisplayName { get; set; }

    public List<AccountDataItemDto> OtherAccountData { get; set; } = new();
}

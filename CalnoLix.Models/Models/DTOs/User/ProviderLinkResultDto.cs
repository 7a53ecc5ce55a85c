namespace CalnoLix.Models.DTOs.User;

/// <summary>
/// The answer to linking a sign-in provider: either the updated <see cref="User"/>, or, when the
/// provider account already belongs to another user, <see cref="MergeRequired"/> with a preview.
/// </summary>
public class ProviderLinkResultDto
{
    public bool MergeRequired { get; set; }

    public AccountMergePreviewDto? Preview { get; set; }

    public string? Provider { get; set; }

    public string? ProviderUserId { get; set; }

    public string? ProviderUsername { get; set; }

    public UserDto? User { get; set; }
}

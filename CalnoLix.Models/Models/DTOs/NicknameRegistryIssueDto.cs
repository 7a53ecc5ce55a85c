using CalnoLix.Utils;

namespace CalnoLix.Models.DTOs;

/// <summary>
/// A user's request to add an organisation account to a player or to remove one.
/// </summary>
public class NicknameRegistryIssueDto
{
    public int Id { get; set; }

    public NicknameRegistryIssueType IssueType { get; set; }

    public int PlayerId { get; set; }

    /// <summary>
    /// The account concerned; null for an account not yet known to the site.
    /// </summary>
    public int? PlayerInfoId { get; set; }

    /// <summary>
    /// Profile link of the account on the organisation's site.
    /// </summary>
    public string? AccountUrl { get; set; }

    public string? AvatarUrl { get; set; }

    /// <summary>
    /// E-mail of the user who sent the request.
    /// </summary>
    public string? Author { get; set; }
}

namespace CalnoLix.Models.DTOs;

/// <summary>
/// One organisation account of a player. <see cref="Id"/> is the account's own id (one row per
/// organisation profile), <see cref="PlayerId"/> groups all accounts of the same person.
/// </summary>
public class MafiaPlayerInfoDto
{
    /// <summary>
    /// Stand-in for "any player" in game filters: player id 0 matches every player.
    /// </summary>
    public static MafiaPlayerInfoDto AnyPlayerDto => new()
    {
        PlayerId = 0,
        Name = "Любой игрок"
    };

    /// <summary>
    /// Placeholder used where a rating row arrives without its player.
    /// </summary>
    public static MafiaPlayerInfoDto NullPlayerDto => new()
    {
        PlayerId = 0,
        Name = "Неизвестный игрок"
    };

    public int Id { get; set; }

    public int PlayerId { get; set; }

    public string Name { get; set; } = string.Empty;

    public MafiaOrganizations Organization { get; set; }

    /// <summary>
    /// The player's id on the organisation's own site.
    /// </summary>
    public int IdInOrg { get; set; }

    /// <summary>
    /// Link to the player's profile on the organisation's site.
    /// </summary>
    public string? Url { get; set; }

    public string? AvatarUrl { get; set; }

    /// <summary>
    /// Marks the account chosen as the player's main one.
    /// </summary>
    public bool? IsMain { get; set; }

    public PremiumAvatarBorderVariant? PremiumAvatarBorderVariant { get; set; }

    public PremiumBackgroundVariant? PremiumBackgroundVariant { get; set; }

    public PremiumRatingBarVariant? PremiumRatingBarVariant { get; set; }
}

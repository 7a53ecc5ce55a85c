using CalnoLix.Models.DTOs;

namespace CalnoLix.Models.QueryResults;

/// <summary>
/// A user's premium customization: the player the user is, the chosen looks and social links.
/// </summary>
public class GetPlayerCustomizationQueryResult
{
    public int? PlayerId { get; set; }
    public PremiumAvatarBorderVariant? AvatarBorderVariant { get; set; }
    public PremiumBackgroundVariant? PremiumBackgroundVariant { get; set; }
    public PremiumRatingBarVariant? RatingBarVariant { get; set; }
    public string? Telegram { get; set; }
    public string? Twitch { get; set; }
    public string? Instagram { get; set; }
    public string? YouTube { get; set; }
}

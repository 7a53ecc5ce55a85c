using CalnoLix.Models.DTOs;

namespace CalnoLix.Models.Commands;

/// <summary>
/// Binds the signed-in user to a player and saves the premium look and social links of that
/// player's profile.
/// </summary>
public class SetPlayerForCurrentUserCommand : ICommand
{
    public string CurrentUserEmail { get; set; } = string.Empty;

    public int PlayerId { get; set; }

    public PremiumBackgroundVariant PremiumBackgroundVariant { get; set; }

    public PremiumRatingBarVariant PremiumRatingLineVariant { get; set; }

    public PremiumAvatarBorderVariant PremiumAvatarBorderVariant { get; set; }

    public string? Telegram { get; set; }

    public string? Twitch { get; set; }

    public string? Instagram { get; set; }

    public string? YouTube { get; set; }
}

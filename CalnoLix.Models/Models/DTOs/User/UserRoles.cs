namespace CalnoLix.Models.DTOs.User;

/// <summary>
/// The role the server gives a user. Files of different versions name the site's administrator
/// <see cref="Admin"/>, <see cref="admin"/> or <see cref="Administrator"/>: these are one role.
/// </summary>
public enum UserRoles
{
    User = 0,
    Admin = 1,
    admin = Admin,
    Administrator = Admin,
    SuperAdmin = 2,
    PremiumAccess = 3,
    Marketer = 4,
    opp_player = 5,
    /// <summary>The server could not resolve the signed-in user.</summary>
    Wrong = 6
}

namespace CalnoLix.Models.DTOs.User;

/// <summary>
/// The user of a browser that has none stored; callers compare with <see cref="Instance"/> by reference.
/// </summary>
public sealed class NullUserDto : UserDto
{
    public static readonly NullUserDto Instance = new();

    private NullUserDto() : base(string.Empty, string.Empty, UserRoles.Wrong)
    {
    }
}

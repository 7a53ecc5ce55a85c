namespace CalnoLix.Models;

/// <summary>
/// One player's conditions in a game search: the player, the roles and seats, and optional
/// first-kill, win and extra-points conditions.
/// </summary>
public class PlayerFilterDto
{
    public DTOs.MafiaPlayerInfoDto PlayerInfo { get; set; } = new();

    public MafiaRolesEnum[] Roles { get; set; } = [];

    /// <summary>
    /// Seats to match; empty means any seat.
    /// </summary>
    public int[] Slots { get; set; } = [];

    /// <summary>
    /// true: only games where the player was killed first; false: only the others; null: any.
    /// </summary>
    public bool? FirstBloodFilter { get; set; }

    /// <summary>
    /// Best-move guesses (numbers of black players named) to match; null: any.
    /// </summary>
    public byte[]? LXFilter { get; set; }

    public bool? WinFilter { get; set; }

    /// <summary>
    /// How <see cref="AddPointsFilter"/> is compared; null: no condition on extra points.
    /// </summary>
    public AddPointsFilterEnum? AddPointsFilterIsGreater { get; set; }

    public decimal AddPointsFilter { get; set; }

    /// <summary>
    /// Russian name of a role as shown in filters and tables.
    /// </summary>
    public static string RoleToString(MafiaRolesEnum role) => role switch
    {
        MafiaRolesEnum.Citizen => "Мирный",
        MafiaRolesEnum.Sheriff => "Шериф",
        MafiaRolesEnum.Mafia => "Мафия",
        MafiaRolesEnum.Don => "Дон",
        _ => role.ToString()
    };
}

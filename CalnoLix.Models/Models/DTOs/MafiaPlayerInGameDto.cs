namespace CalnoLix.Models.DTOs;

/// <summary>
/// One seat at a game: the player, the role dealt and the points scored.
/// </summary>
public class MafiaPlayerInGameDto
{
    public MafiaPlayerInfoDto Player { get; set; } = new();

    /// <summary>
    /// Seat number at the table, 1 to 10.
    /// </summary>
    public int Slot { get; set; }

    public MafiaRolesEnum Role { get; set; }

    public bool? Win { get; set; }

    /// <summary>
    /// Best move (ЛХ) named by the player killed first, e.g. "368"; null when the player was not
    /// killed first.
    /// </summary>
    public string? LX { get; set; }

    public double? BasePoints { get; set; }

    public double? AddPoints { get; set; }

    public double? NegativePoints { get; set; }

    /// <summary>
    /// Points for the best move.
    /// </summary>
    public double LxPoints { get; set; }

    /// <summary>
    /// Compensation points (Ci) given to a player killed first.
    /// </summary>
    public double? Ci { get; set; }

    /// <summary>
    /// Extra points, best-move points and penalties together, missing parts counting as 0.
    /// </summary>
    public double TotalAddPoints => AddPoints.GetValueOrDefault() + LxPoints + NegativePoints.GetValueOrDefault();

    /// <summary>
    /// Russian name of the role dealt, e.g. "Шериф".
    /// </summary>
    public string RoleToString() => PlayerFilterDto.RoleToString(Role);
}

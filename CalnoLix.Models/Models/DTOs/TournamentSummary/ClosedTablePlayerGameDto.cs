namespace CalnoLix.Models.DTOs.TournamentSummary;

/// <summary>One game of a player's line in the closed standings (shown when the line is opened).</summary>
public class ClosedTablePlayerGameDto
{
    public int GameId { get; set; }

    public int GameNumber { get; set; }

    /// <summary>0 for the final table.</summary>
    public int TableNumber { get; set; }

    public int Slot { get; set; }

    public MafiaRolesEnum Role { get; set; }

    public bool? Win { get; set; }

    public double? BasePoints { get; set; }

    public double? AddPoints { get; set; }

    /// <summary>Extra points estimated for a game whose score sheet lacks them; filled only when asked for.</summary>
    public double? EstimatedAddPoints { get; set; }

    public double? PenaltyPoints { get; set; }

    public double? LxPoints { get; set; }

    public double? CiPoints { get; set; }

    public double? TotalPoints { get; set; }
}

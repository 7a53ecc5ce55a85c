namespace CalnoLix.Models.DTOs.TournamentSummary;

/// <summary>One player's line in the closed (unpublished) standings of a tournament.</summary>
public class ClosedTableTournamentPlaceDto
{
    /// <summary>Place by points.</summary>
    public int Number { get; set; }

    public int PlayerId { get; set; }

    public string PlayerName { get; set; } = string.Empty;

    public double? TotalPoints { get; set; }

    public double? BonusPointsSum { get; set; }

    public double? AddPointsSum { get; set; }

    /// <summary>Extra points estimated for games whose score sheet lacks them; filled only when asked for.</summary>
    public double? EstimatedAddPointsSum { get; set; }

    public double? PenaltyPoints { get; set; }

    public double? LxPointsSum { get; set; }

    public double? CiPointsSum { get; set; }

    public int KilledFirstCount { get; set; }

    public int? GamesCount { get; set; }

    public int? WinsCount { get; set; }

    public int? GamesAsCitizen { get; set; }

    public int? WinsAsCitizen { get; set; }

    public int? GamesAsSheriff { get; set; }

    public int? WinsAsSheriff { get; set; }

    public int? GamesAsMafia { get; set; }

    public int? WinsAsMafia { get; set; }

    public int? GamesAsDon { get; set; }

    public int? WinsAsDon { get; set; }

    /// <summary>The player's games at the tournament, in play order.</summary>
    public List<ClosedTablePlayerGameDto> Games { get; set; } = new();
}

namespace CalnoLix.Models.DTOs;

public class MafiaGameDto
{
    public int Id { get; set; }

    /// <summary>
    /// Same as <see cref="Id"/>.
    /// </summary>
    public int GameId => Id;

    /// <summary>
    /// Id of the game's record in the video archive; null when the game has no video entry.
    /// </summary>
    public int? GameVideoId { get; set; }

    public int TournamentId { get; set; }

    public string TournamentName { get; set; } = string.Empty;

    public string? TournamentUrl { get; set; }

    public MafiaOrganizations Organization { get; set; }

    public DateTime Date { get; set; }

    public int GameNumber { get; set; }

    /// <summary>
    /// Table number; 0 marks the final table.
    /// </summary>
    public int TableNumber { get; set; }

    public MafiaGameResult GameResult { get; set; }

    /// <summary>
    /// The account of the player who refereed the game; null when unknown.
    /// </summary>
    public MafiaPlayerInfoDto? Referee { get; set; }

    /// <summary>
    /// Video of the game.
    /// </summary>
    public string? Url { get; set; }

    public int? GameStartSeconds { get; set; }

    public int? GameEndSeconds { get; set; }

    /// <summary>
    /// The players a search asked about (the filtered players only).
    /// </summary>
    public List<MafiaPlayerInGameDto> Players { get; set; } = new();

    /// <summary>
    /// All ten seats, in slot order.
    /// </summary>
    public List<MafiaPlayerInGameDto> GameParticipants { get; set; } = new();

    /// <summary>
    /// Tournament Elo rows of the participants.
    /// </summary>
    public List<EloRatingByTournamentDto> EloRatings { get; set; } = new();

    public decimal? AverageEloRating { get; set; }

    /// <summary>
    /// Set on the later copy when a search returns the same game twice (same video, table and
    /// game number).
    /// </summary>
    public bool Replay { get; set; }

    /// <summary>
    /// "Стол 2. Игра 5. " for a table game, "Финал. Игра 5. " for the final (table 0).
    /// </summary>
    public string GetGameNumberTableNumberString()
        => TableNumber != 0
            ? $"Стол {TableNumber}. Игра {GameNumber}. "
            : $"Финал. Игра {GameNumber}. ";
}

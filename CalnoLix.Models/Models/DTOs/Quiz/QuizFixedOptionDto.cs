namespace CalnoLix.Models.DTOs.Quiz;

public class QuizFixedOptionDto
{
    /// <summary>32-character hex GUID made by the editor.</summary>
    public string Id { get; set; } = string.Empty;

    public QuizOptionValueType ValueType { get; set; }

    /// <summary>The option text; for a player or tournament option, its name.</summary>
    public string Text { get; set; } = string.Empty;

    public int? PlayerId { get; set; }

    public string? PlayerName { get; set; }

    public int? TournamentId { get; set; }

    public string? TournamentName { get; set; }

    public int SortOrder { get; set; }
}

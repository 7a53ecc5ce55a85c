/*
 * PlaceholderId ties the answer to a QuizPlaceholderDto's Id. PlaceholderType tells whether the
 * player fields or the tournament fields carry the choice.
 */
namespace CalnoLix.Models.DTOs.Quiz;

/// <summary>The player or tournament given for one placeholder.</summary>
public class QuizPlaceholderAnswerDto
{
    public string PlaceholderId { get; set; } = string.Empty;

    public QuizPlaceholderType PlaceholderType { get; set; }

    public int? PlayerId { get; set; }

    public string? PlayerName { get; set; }

    public int? TournamentId { get; set; }

    public string? TournamentName { get; set; }

    public int SortOrder { get; set; }
}

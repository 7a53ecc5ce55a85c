namespace CalnoLix.Models.DTOs.Quiz;

/// <summary>A field of a placeholder question that the user fills with one player or tournament.</summary>
public class QuizPlaceholderDto
{
    public string Id { get; set; } = string.Empty;

    public string Label { get; set; } = string.Empty;

    public QuizPlaceholderType PlaceholderType { get; set; }

    public int SortOrder { get; set; }
}

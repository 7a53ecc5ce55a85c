namespace CalnoLix.Models.DTOs.Quiz;

/// <summary>An answer (or the correct answer) to a quiz question; only the part for its question type is filled.</summary>
public class QuizAnswerPayloadDto
{
    public List<string> SelectedOptionIds { get; set; } = new();

    public List<string> OrderedOptionIds { get; set; } = new();

    public List<QuizPlaceholderAnswerDto> PlaceholderValues { get; set; } = new();

    public string? TextValue { get; set; }

    /// <summary>Accepted spellings of a text answer.</summary>
    public List<string> CorrectTextValues { get; set; } = new();

    public decimal? NumberValue { get; set; }
}

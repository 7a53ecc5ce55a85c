/*
 * A question proposed by a user, with an optional suggested answer, the creator's email and the
 * UTC creation time.
 */
namespace CalnoLix.Models.DTOs.Quiz;

public class QuizSuggestedQuestionDto
{
    public string QuestionText { get; set; } = string.Empty;

    public string? SuggestedAnswerText { get; set; }

    public string CreatedByEmail { get; set; } = string.Empty;

    public DateTime CreatedAtUtc { get; set; }
}

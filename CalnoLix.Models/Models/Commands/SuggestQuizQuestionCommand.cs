namespace CalnoLix.Models.Commands;

/// <summary>A user's proposal of a question for a quiz league, reviewed by an admin.</summary>
public class SuggestQuizQuestionCommand : ICommand
{
    public int LeagueId { get; set; }

    public string QuestionText { get; set; } = string.Empty;

    public string? SuggestedAnswerText { get; set; }

    public string CurrentUserEmail { get; set; } = string.Empty;
}

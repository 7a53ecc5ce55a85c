/*
 * One quiz question. QuestionType decides which parts apply: FixedOptionsMode and Options for
 * fixed options, Placeholders for placeholder questions, and the Poll fields for polls.
 * CorrectAnswer fills only the payload part for that type.
 */
namespace CalnoLix.Models.DTOs.Quiz;

public class QuizQuestionDto
{
    public int Id { get; set; }

    public string QuestionText { get; set; } = string.Empty;

    public QuizQuestionType QuestionType { get; set; }

    public QuizFixedOptionsMode FixedOptionsMode { get; set; }

    public List<QuizFixedOptionDto> Options { get; set; } = new();

    public List<QuizPlaceholderDto> Placeholders { get; set; } = new();

    public bool AnswerOrderMatters { get; set; }

    public QuizPollAnswerType PollAnswerType { get; set; }

    public bool PollAllowMultiple { get; set; }

    public bool IsAnonymous { get; set; }

    /// <summary>Null for a poll.</summary>
    public QuizAnswerPayloadDto? CorrectAnswer { get; set; }

    /// <summary>How far a number answer may be from the correct one and still count.</summary>
    public decimal? NumberTolerance { get; set; }

    /// <summary>
    /// ImmediatelyAfterAnswer locks the answer once it is given, so AllowAnswerChanges only has an
    /// effect with AfterQuestionEnds.
    /// </summary>
    public QuizCorrectAnswerRevealMode CorrectAnswerRevealMode { get; set; }

    public bool AllowAnswerChanges { get; set; }

    public int RewardCredits { get; set; }

    public string? ExplanationText { get; set; }

    public string? ExplanationUrl { get; set; }

    public string? ExplanationImageUrl { get; set; }
}

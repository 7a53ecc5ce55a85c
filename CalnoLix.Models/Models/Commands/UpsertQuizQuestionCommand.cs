/*
 * Carries every field of one quiz question, new or edited, to its handler, together with the
 * caller's email and admin flag; the class only holds data and checks nothing itself.
 */
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.Quiz;

namespace CalnoLix.Models.Commands;

/// <summary>Creates a quiz question (Id null) or edits one; admin only.</summary>
public class UpsertQuizQuestionCommand : ICommand
{
    public int? Id { get; set; }

    public int LeagueId { get; set; }

    public string QuestionText { get; set; } = string.Empty;

    public QuizQuestionType QuestionType { get; set; }

    public QuizFixedOptionsMode FixedOptionsMode { get; set; }

    /// <summary>
    /// Options and Placeholders start as empty lists rather than null, so a sender that omits them
    /// still yields lists that can be enumerated.
    /// </summary>
    public List<QuizFixedOptionDto> Options { get; set; } = new();

    public List<QuizPlaceholderDto> Placeholders { get; set; } = new();

    public bool AnswerOrderMatters { get; set; }

    public QuizPollAnswerType PollAnswerType { get; set; }

    public bool PollAllowMultiple { get; set; }

    public bool IsAnonymous { get; set; }

    /// <summary>
    /// Nullable, so a question can be sent without a correct answer; this class sets no rule for
    /// when one is required.
    /// </summary>
    public QuizAnswerPayloadDto? CorrectAnswer { get; set; }

    public decimal? NumberTolerance { get; set; }

    public string? ExplanationText { get; set; }

    public string? ExplanationUrl { get; set; }

    public string? ExplanationImageUrl { get; set; }

    public int RewardCredits { get; set; }

    public QuizCorrectAnswerRevealMode CorrectAnswerRevealMode { get; set; }

    public bool AllowAnswerChanges { get; set; }

    public string? CurrentUserEmail { get; set; }

    public bool IsAdmin { get; set; }
}

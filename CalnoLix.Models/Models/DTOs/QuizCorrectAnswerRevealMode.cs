namespace CalnoLix.Models.DTOs;

public enum QuizCorrectAnswerRevealMode
{
    AfterQuestionEnds,

    /// <summary>Shown as soon as the user answers; the answer can then no longer be changed.</summary>
    ImmediatelyAfterAnswer
}

namespace CalnoLix.Models.DTOs;

public enum QuizFixedOptionsMode
{
    SingleCorrect,
    MultipleCorrect,

    /// <summary>All options must be put in the right order.</summary>
    CorrectOrder
}

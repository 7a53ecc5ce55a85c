namespace CalnoLix.Models.DTOs;

public enum QuizCorrectAnswerRevealMode
{
}

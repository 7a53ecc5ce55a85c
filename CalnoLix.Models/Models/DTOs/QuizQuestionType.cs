namespace CalnoLix.Models.DTOs;

public enum QuizQuestionType
{
}

namespace CalnoLix.Models.DTOs.Quiz;

public class QuizPlaceholderAnswerDto
{
}

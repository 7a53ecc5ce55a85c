namespace CalnoLix.Models.DTOs;

public enum QuizOptionValueType
{
}

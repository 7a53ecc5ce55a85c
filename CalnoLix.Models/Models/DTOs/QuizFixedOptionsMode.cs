namespace CalnoLix.Models.DTOs;

public enum QuizFixedOptionsMode
{
}

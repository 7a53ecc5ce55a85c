namespace CalnoLix.Models.DTOs;

public enum QuizPollAnswerType
{
}

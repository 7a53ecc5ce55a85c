namespace CalnoLix.Models.DTOs.Quiz;

public enum UserCreditSourceType
{
    /// <summary>Any site activity other than the quiz.</summary>
    Activity,

    Quiz
}

namespace CalnoLix.Utils;

/// <summary>How strong an Elo rating is, from 0 (weakest) to 5 (strongest).</summary>
public enum EloStatusEnum
{
    Beginner = 0,
    Novice = 1,
    Amateur = 2,
    Experienced = 3,
    Strong = 4,
    Elite = 5,
}

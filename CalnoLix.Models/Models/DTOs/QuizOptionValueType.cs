namespace CalnoLix.Models.DTOs;

/// <summary>What a fixed option holds: free text, a player or a tournament.</summary>
public enum QuizOptionValueType
{
    Text,
    Player,
    Tournament
}

/*
 * The kind of value a quiz placeholder takes: a player or a tournament.
 */
namespace CalnoLix.Models.DTOs;

public enum QuizPlaceholderType
{
    Player,
    Tournament
}

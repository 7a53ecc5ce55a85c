/*
 * The kind of answer a poll question takes: player, tournament, text or number.
 */
namespace CalnoLix.Models.DTOs;

public enum QuizPollAnswerType
{
    Player,
    Tournament,
    Text,
    Number
}

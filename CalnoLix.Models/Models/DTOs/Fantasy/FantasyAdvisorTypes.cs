/*
 * Kinds of fantasy advisor, with explicit numbers: Default 0, OpponentIgnoringIt 1.
 */
namespace CalnoLix.Models.DTOs.Fantasy;

public enum FantasyAdvisorTypes
{
    Default = 0,
    OpponentIgnoringIt = 1,
}

/*
 * Numbers each game outcome, with None as zero and two names for value 1.
 */
namespace CalnoLix.Models.DTOs;

public enum MafiaGameResult
{
    None = 0,
    CivilWin = 1,
    CitizenWin = CivilWin,
    MafiaWin = 2
}

/*
 * Tournament type with a single value, NotDefined, which is zero and the default.
 */
namespace CalnoLix.Models;

public enum MafiaTournamentType
{
    NotDefined = 0
}

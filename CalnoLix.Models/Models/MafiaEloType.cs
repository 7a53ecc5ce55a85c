namespace CalnoLix.Models;

public enum MafiaEloType
{
}

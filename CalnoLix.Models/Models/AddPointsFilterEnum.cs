namespace CalnoLix.Models;

public enum AddPointsFilterEnum
{
}

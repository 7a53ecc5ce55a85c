namespace CalnoLix.Utils;

public static class MafiaHelpers
{
}

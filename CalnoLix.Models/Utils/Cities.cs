namespace CalnoLix.Utils;

public enum Cities
{
}

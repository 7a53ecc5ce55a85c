namespace CalnoLix.Utils;

public enum PlayerPoolTypeChoice
{
}

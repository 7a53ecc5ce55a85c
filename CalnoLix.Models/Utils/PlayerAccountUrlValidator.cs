namespace CalnoLix.Utils;

public class PlayerAccountUrlValidator
{
}

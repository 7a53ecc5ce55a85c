namespace CalnoLix.Utils;

public enum Countries
{
}

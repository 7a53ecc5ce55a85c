namespace CalnoLix.Utils;

public enum Regions
{
}

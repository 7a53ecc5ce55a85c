namespace CalnoLix.Utils;

public class EloStatusEnum
{
}

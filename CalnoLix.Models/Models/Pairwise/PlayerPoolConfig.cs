namespace CalnoLix.Models.Pairwise;

public class PlayerPoolConfig
{
}

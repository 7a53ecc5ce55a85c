namespace CalnoLix.Utils;

public enum PairwisePollMode
{
}

namespace CalnoLix.Utils;

public enum PairwisePairingStrategy
{
}

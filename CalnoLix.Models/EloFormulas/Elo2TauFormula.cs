namespace CalnoLix.EloFormulas;

public class Elo2TauFormula
{
}

namespace CalnoLix.EloFormulas;

public class TournamentEloExpectationCalculator
{
}

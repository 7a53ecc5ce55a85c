namespace CalnoLix.EloFormulas;

public interface ITournamentRatingFormula
{
}

namespace CalnoLix.EloFormulas;

public class TournamentEloCalculatorParticipant
{
}

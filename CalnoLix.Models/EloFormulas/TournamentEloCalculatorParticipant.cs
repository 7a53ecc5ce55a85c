/*
 * Pairs a player id with the rating used for the forecast.
 */
namespace CalnoLix.EloFormulas;

public sealed record TournamentEloCalculatorParticipant(int PlayerId, double Elo);

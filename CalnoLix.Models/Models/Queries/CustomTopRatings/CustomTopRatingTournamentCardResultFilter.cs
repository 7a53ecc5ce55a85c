/*
 * Chooses between wins and losses on the chosen cards; Normalize falls back to wins.
 */
namespace CalnoLix.Models.Queries.CustomTopRatings;

public enum CustomTopRatingTournamentCardResultFilter
{
    WinsOnSelectedCards,
    LossesOnSelectedCards
}

namespace CalnoLix.Models.DTOs.GameRating;

public class MafiaGameAggregatedRatingDto
{
}

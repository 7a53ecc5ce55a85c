namespace CalnoLix.Models.DTOs.User;

public class FavouritePlayerStatisticsDto
{
}

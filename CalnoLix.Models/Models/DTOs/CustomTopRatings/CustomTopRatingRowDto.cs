namespace CalnoLix.Models.DTOs.CustomTopRatings;

public class CustomTopRatingRowDto
{
}

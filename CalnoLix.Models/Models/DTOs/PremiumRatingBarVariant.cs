namespace CalnoLix.Models.DTOs;

public class PremiumRatingBarVariant
{
}

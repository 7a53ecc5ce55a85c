namespace CalnoLix.Models.DTOs;

public class PremiumAvatarBorderVariant
{
}

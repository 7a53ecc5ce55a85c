namespace CalnoLix.Models.DTOs.TierList;

public class TierListTierDto
{
}

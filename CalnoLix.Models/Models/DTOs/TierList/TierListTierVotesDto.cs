/*
 * How many raters put the player in the tier given by TierOrder.
 */
namespace CalnoLix.Models.DTOs.TierList;

public class TierListTierVotesDto
{
    public int TierOrder { get; set; }

    public int Count { get; set; }
}

/*
 * A tier list's tiers, each with its order, label and optional colour.
 */
namespace CalnoLix.Models.DTOs.TierList;

public class TierListDetailsDto
{
    public List<TierListTierDto> Tiers { get; set; } = new();
}

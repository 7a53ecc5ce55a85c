/*
 * One tier of a tier list: order, label and hex colour.
 */
namespace CalnoLix.Models.Commands;

public class TierListTierInput
{
    public int TierOrder { get; set; }

    public string Label { get; set; } = string.Empty;

    public string ColorHex { get; set; } = string.Empty;
}

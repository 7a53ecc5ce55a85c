namespace CalnoLix.Models.DTOs.TierList;

public class TierListTierDto
{
    /// <summary>0 for the top tier.</summary>
    public int TierOrder { get; set; }

    public string Label { get; set; } = string.Empty;

    /// <summary>CSS colour such as "#ff7f7f"; empty means the default palette.</summary>
    public string? ColorHex { get; set; }
}

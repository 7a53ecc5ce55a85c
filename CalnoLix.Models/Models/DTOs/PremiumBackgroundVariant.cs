namespace CalnoLix.Models.DTOs;

/// <summary>
/// Premium look chosen by a subscriber. The number is used in CSS classes
/// (e.g. "premium-border-3"); 0 means no premium style.
/// </summary>
public enum PremiumBackgroundVariant
{
    None = 0,
    Variant1 = 1,
    Variant2 = 2,
    Variant3 = 3,
    Variant4 = 4,
    Variant5 = 5
}

/*
 * Holds the display data for one coach card: name, position, bonus text and bonus value must be
 * set on creation, while level and avatar URL are optional.
 */
namespace CalnoLix.WebUI.Components.AltFantasy;

/// <summary>
/// Визуальная модель карточки тренера для Metallic-интерфейса.
/// </summary>
public class AltCoachCard
{
    public required string Name { get; set; }

    public required string Position { get; set; }

    public required string BonusText { get; set; }

    public required decimal BonusValue { get; set; }

    public int Level { get; set; }

    public string? AvatarUrl { get; set; }
}

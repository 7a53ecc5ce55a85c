namespace CalnoLix.WebUI.Components.FantasyLeague;

/// <summary>
/// Карта тренера фэнтези-лиги
/// </summary>
public class CoachCard
{
    /// <summary>
    /// Имя тренера
    /// </summary>
    public required string Name { get; set; }

    /// <summary>
    /// Роль тренера
    /// </summary>
    public required string Role { get; set; }

    /// <summary>
    /// Описание бонуса
    /// </summary>
    public required string BonusDescription { get; set; }

    /// <summary>
    /// Значение бонуса
    /// </summary>
    public required decimal BonusValue { get; set; }

    /// <summary>
    /// URL аватара (опционально)
    /// </summary>
    public string? AvatarUrl { get; set; }

    /// <summary>
    /// Уровень тренера (1-5)
    /// </summary>
    public int Level { get; set; }

    /// <summary>
    /// Display text for debugging and logs. Level is printed as stored, so a value outside 1–5
    /// shows unchanged.
    /// </summary>
    public override string ToString()
    {
        return $"Coach: {Name} - {Role} (Level {Level})";
    }
}

using CalnoLix.Models.DTOs.Fantasy;

namespace CalnoLix.WebUI.Components.FantasyLeague;

/// <summary>
/// Вспомогательный класс для работы с Cyprus-эксклюзивными механиками фентези-лиги.
/// Все эти механики помечаются в интерфейсе значком «Cyprus Open Exclusive»
/// и могут быть удалены в будущих фентези-лигах.
/// </summary>
internal static class CyprusFantasyHelper
{
    /// <summary>
    /// Badge text shared by artifacts and advisors.
    /// </summary>
    public const string CyprusBadgeText    = "🏝️ Cyprus Open Exclusive";
    /// <summary>
    /// Tooltip paired with the badge, shown for the same items.
    /// </summary>
    public const string CyprusBadgeTooltip =
        "Этот артефакт создан специально для турнира «Four Seasons. Cyprus Open: Summer» " +
        "и может быть удалён в будущих фентези-лигах.";

    /// <summary>
    /// Возвращает true, если артефакт является Cyprus-эксклюзивным.
    /// </summary>
    public static bool IsCyprusArtifact(FantasyArtifactTypes artifactType) =>
        CyprusArtifactTypes.Contains(artifactType);

    /// <summary>
    /// Возвращает true, если советник является Cyprus-эксклюзивным.
    /// </summary>
    public static bool IsCyprusAdvisor(FantasyAdvisorTypes advisorType) =>
        advisorType == FantasyAdvisorTypes.OpponentIgnoringIt;

    /// <summary>
    /// Static field initializers run before any member of this class is first used, so the lookup
    /// is ready despite appearing after the methods. An artifact type missing from this set never
    /// gets the Cyprus badge.
    /// </summary>
    private static readonly HashSet<FantasyArtifactTypes> CyprusArtifactTypes =
    [
        FantasyArtifactTypes.Mirage,
        FantasyArtifactTypes.WinterShoes,
        FantasyArtifactTypes.NightGlasses,
        FantasyArtifactTypes.SwitchOn,
        FantasyArtifactTypes.CloudyDay,
    ];
}

/*
 * Turns tournament achievement metrics into display data for a player card. Extension methods map
 * each TournamentAchievementMetric to an icon, a MudBlazor size, a relative flag and a sort
 * priority, and build a per-tournament description line from a TournamentAchievementDto.
 * Achievement holds the display fields together with a list of AchievementDescription lines.
 * GetAchievementName and GetIconPath then resolve an icon into its caption and its SVG path.
 * Absolute and card-relative variants of the same role metric share one icon, and the Relative
 * flag is what tells their wording apart. The helpers keep no mutable state of their own, and the
 * only lookup table is the static priority dictionary.
 */
using CalnoLix.Models;
using CalnoLix.Models.DTOs;
using MudBlazor;

namespace CalnoLix.WebUI.Components.PlayerStatistics.GeneralInfo;

/// <summary>
/// Display model for one badge. Descriptions starts as an empty list, so lines can be added without
/// a null check.
/// </summary>
public class Achievement
{
    public string? Content { get; set; }
    public string? DisplayName { get; set; }
    public string? DialogHint { get; set; }
    public Size Size { get; set; }
    /// <summary>
    /// When true, GetAchievementName picks the per-card average wording instead of the absolute-sum
    /// wording for role icons.
    /// </summary>
    public bool Relative { get; set; }
    public AchievementIcon Icon { get; set; }

    public List<AchievementDescription> Descriptions { get; set; } = [];

}

/// <summary>
/// The primary constructor requires all three values and stores them in settable properties.
/// </summary>
public class AchievementDescription(string descriptionLabel, string descriptionText, string descriptionLink)
{
    public string DescriptionLabel { get; set; } = descriptionLabel;
    public string DescriptionText { get; set; } = descriptionText;
    public string DescriptionLink { get; set; } = descriptionLink;
}

/// <summary>
/// Static helpers, mostly extension methods on TournamentAchievementMetric and
/// TournamentAchievementDto.
/// </summary>
public static class AchievementHelpers
{
    // Порядок витрины достижений в карточке игрока.
    private static readonly Dictionary<TournamentAchievementMetric, int> MetricsDisplayPriority = new()
    {
        { TournamentAchievementMetric.Winner, 1 },
        { TournamentAchievementMetric.Second, 2 },
        { TournamentAchievementMetric.Third, 3 },
        { TournamentAchievementMetric.Top10, 4 },
        { TournamentAchievementMetric.MostTournamentPoints, 5 },
        { TournamentAchievementMetric.MostCivilianTournamentPoints, 6 },
        { TournamentAchievementMetric.MostCivilianCardRelativeTournamentPoints, 7 },
        { TournamentAchievementMetric.MostMafiaTournamentPoints, 8 },
        { TournamentAchievementMetric.MostMafiaCardRelativeTournamentPoints, 9 },
        { TournamentAchievementMetric.MostMafiaTournamentMorningShootPoints, 10 },
        { TournamentAchievementMetric.MostMafiaCardRelativeTournamentMorningShootPoints, 11 },
        { TournamentAchievementMetric.MostSheriffTournamentPoints, 12 },
        { TournamentAchievementMetric.MostSheriffCardRelativeTournamentPoints, 13 },
        { TournamentAchievementMetric.MostDonTournamentPoints, 14 },
        { TournamentAchievementMetric.MostDonCardRelativeTournamentPoints, 15 },
    };

    /// <summary>
    /// Top10DisplayName is also the fallback caption for the Top10 icon in GetAchievementName, so
    /// editing it changes both uses.
    /// </summary>
    public const string Top10DisplayName = "Финалист / ТОП 10 (актуально для турниров на 20+ участников)";
    public const string Top10LargeTournamentsOnlyDisplayName = "Финалист / ТОП 10 (актуально для турниров на 30+ участников)";
    public const string LargeTournamentsOnlyDialogHint = "Турниры с 30+ участниками либо финалы статусных серийников";
    public const string AllTournamentsDialogHint = "Все турниры, серии и мини-турниры.";

    /// <summary>
    /// A DisplayName that is not blank always wins, and a whitespace-only name counts as missing.
    /// Otherwise the caption comes from Icon. For the four role icons and MafiaTarget, Relative
    /// chooses between two texts, while the placement, MVP and Top10 icons ignore it. Example:
    /// DisplayName "  ", Icon BestDon, Relative true gives the per-card don text. An icon not
    /// listed gets the generic fallback caption.
    /// </summary>
    public static string GetAchievementName(Achievement achievement)
    {
        if (!string.IsNullOrWhiteSpace(achievement.DisplayName))
        {
            return achievement.DisplayName;
        }

        return achievement.Icon switch
        {
            AchievementIcon.BestCivilian => achievement.Relative ? "Лучший мирный (средний доп относительно числа мирных карт)" : "Лучший мирный (по абсолютной сумме допов на мирной)",
            AchievementIcon.BestDon => achievement.Relative ? "Лучший дон (средний доп относительно числа карт дона)" : "Лучший дон (по абсолютной сумме допов на доне)",
            AchievementIcon.BestMafia => achievement.Relative ? "Лучший мафия (средний доп относительно числа карт мафии)" : "Лучший маф (по абсолютной сумме допов на мафии)",
            AchievementIcon.BestSheriff => achievement.Relative ? "Лучший шериф (средний доп относительно числа карт шерифа)" : "Лучший шериф (по абсолютной сумме допов на шерифе)",
            AchievementIcon.FirstPlace => "Первое место",
            AchievementIcon.MafiaTarget => achievement.Relative ? "Смертник турнира (относительно числа красных карт)" : "Смертник турнира (по абсолютной сумме отстрелов)",
            AchievementIcon.Mvp => "MVP",
            AchievementIcon.SecondPlace => "Второе место",
            AchievementIcon.ThirdPlace => "Третье место",
            AchievementIcon.Top10 => Top10DisplayName,
            _ => "Достижение",
        };
    }

    /// <summary>
    /// Each icon resolves to a static SVG under /icons/achievements/. Any unlisted value falls back
    /// to the MVP artwork, so a new enum member renders as MVP until it gets its own arm.
    /// </summary>
    public static string GetIconPath(AchievementIcon icon)
    {
        return icon switch
        {
            AchievementIcon.BestCivilian => "/icons/achievements/best-civilian.svg",
            AchievementIcon.BestDon => "/icons/achievements/best-don.svg",
            AchievementIcon.BestMafia => "/icons/achievements/best-mafia.svg",
            AchievementIcon.BestSheriff => "/icons/achievements/best-sheriff.svg",
            AchievementIcon.FirstPlace => "/icons/achievements/first-place.svg",
            AchievementIcon.MafiaTarget => "/icons/achievements/mafia-target.svg",
            AchievementIcon.Mvp => "/icons/achievements/mvp.svg",
            AchievementIcon.SecondPlace => "/icons/achievements/second-place.svg",
            AchievementIcon.ThirdPlace => "/icons/achievements/third-place.svg",
            AchievementIcon.Top10 => "/icons/achievements/finals-top10.svg",
            _ => "/icons/achievements/mvp.svg",
        };
    }

    /// <summary>
    /// Both the absolute and the card-relative form of each role metric map to the same icon, for
    /// example both sheriff metrics give BestSheriff. MostTournamentPoints and any unlisted metric
    /// give Mvp.
    /// </summary>
    public static AchievementIcon GetAchievementIcon(this TournamentAchievementMetric metric)
    {
        return metric switch
        {
            TournamentAchievementMetric.Winner => AchievementIcon.FirstPlace,
            TournamentAchievementMetric.Second => AchievementIcon.SecondPlace,
            TournamentAchievementMetric.Third => AchievementIcon.ThirdPlace,
            TournamentAchievementMetric.Top10 => AchievementIcon.Top10,
            TournamentAchievementMetric.MostMafiaTournamentMorningShootPoints => AchievementIcon.MafiaTarget,
            TournamentAchievementMetric.MostMafiaCardRelativeTournamentMorningShootPoints => AchievementIcon.MafiaTarget,
            TournamentAchievementMetric.MostCivilianTournamentPoints => AchievementIcon.BestCivilian,
            TournamentAchievementMetric.MostCivilianCardRelativeTournamentPoints => AchievementIcon.BestCivilian,
            TournamentAchievementMetric.MostMafiaTournamentPoints => AchievementIcon.BestMafia,
            TournamentAchievementMetric.MostMafiaCardRelativeTournamentPoints => AchievementIcon.BestMafia,
            TournamentAchievementMetric.MostSheriffTournamentPoints => AchievementIcon.BestSheriff,
            TournamentAchievementMetric.MostSheriffCardRelativeTournamentPoints => AchievementIcon.BestSheriff,
            TournamentAchievementMetric.MostDonTournamentPoints => AchievementIcon.BestDon,
            TournamentAchievementMetric.MostDonCardRelativeTournamentPoints => AchievementIcon.BestDon,
            TournamentAchievementMetric.MostTournamentPoints => AchievementIcon.Mvp,
            _ => AchievementIcon.Mvp,
        };
    }

    /// <summary>
    /// Placements, Top10 and MostTournamentPoints are Large. The shooting, civilian and mafia
    /// metrics are Medium, and the sheriff and don metrics are Small. Unlisted metrics default to
    /// Medium.
    /// </summary>
    public static MudBlazor.Size GetAchievementSize(this TournamentAchievementMetric metric)
    {
        return metric switch
        {
            TournamentAchievementMetric.Winner => MudBlazor.Size.Large,
            TournamentAchievementMetric.Second => MudBlazor.Size.Large,
            TournamentAchievementMetric.Third => MudBlazor.Size.Large,
            TournamentAchievementMetric.Top10 => MudBlazor.Size.Large,
            TournamentAchievementMetric.MostMafiaTournamentMorningShootPoints => MudBlazor.Size.Medium,
            TournamentAchievementMetric.MostMafiaCardRelativeTournamentMorningShootPoints => MudBlazor.Size.Medium,
            TournamentAchievementMetric.MostCivilianTournamentPoints => MudBlazor.Size.Medium,
            TournamentAchievementMetric.MostCivilianCardRelativeTournamentPoints => MudBlazor.Size.Medium,
            TournamentAchievementMetric.MostMafiaTournamentPoints => MudBlazor.Size.Medium,
            TournamentAchievementMetric.MostMafiaCardRelativeTournamentPoints => MudBlazor.Size.Medium,
            TournamentAchievementMetric.MostSheriffTournamentPoints => MudBlazor.Size.Small,
            TournamentAchievementMetric.MostSheriffCardRelativeTournamentPoints => MudBlazor.Size.Small,
            TournamentAchievementMetric.MostDonTournamentPoints => MudBlazor.Size.Small,
            TournamentAchievementMetric.MostDonCardRelativeTournamentPoints => MudBlazor.Size.Small,
            TournamentAchievementMetric.MostTournamentPoints => MudBlazor.Size.Large,
            _ => MudBlazor.Size.Medium,

        };
    }

    /// <summary>
    /// Returns true only for the five CardRelative metrics. Every other metric, including the
    /// placements, returns false, which matches the absolute wording chosen in GetAchievementName.
    /// </summary>
    public static bool GetAchievementRelative(this TournamentAchievementMetric metric)
    {
        return metric switch
        {
            TournamentAchievementMetric.MostMafiaCardRelativeTournamentMorningShootPoints => true,
            TournamentAchievementMetric.MostCivilianCardRelativeTournamentPoints => true,
            TournamentAchievementMetric.MostMafiaCardRelativeTournamentPoints => true,
            TournamentAchievementMetric.MostSheriffCardRelativeTournamentPoints => true,
            TournamentAchievementMetric.MostDonCardRelativeTournamentPoints => true,
            _ => false,

        };
    }

    /// <summary>
    /// Возвращает приоритет показа метрики в карточке игрока. Чем ниже число, тем выше достижение.
    /// </summary>
    public static int GetDisplayPriority(this TournamentAchievementMetric metric)
    {
        // Metrics missing from the table get int.MaxValue, so an ascending sort puts them after
        // every listed metric. Example: Winner is 1, Top10 is 4, and an unlisted metric sorts
        // last.
        return MetricsDisplayPriority.GetValueOrDefault(metric, int.MaxValue);
    }

    /// <summary>
    /// Builds one line for a single tournament result. The label is the tournament name and the
    /// link is Tournament.Url. Placement metrics show the participant count, and the other metrics
    /// show the value from MetricValueToSmartString. It returns null when the tournament or its
    /// name is missing, or when the metric has no arm.
    /// </summary>
    public static AchievementDescription? GetAchievementDescription(this TournamentAchievementDto tournamentAchievementDto)
    {
        // The null-conditional covers a null Tournament as well as a null Name, so every arm below
        // can read Tournament.Name directly.
        if (tournamentAchievementDto.Tournament?.Name == null)
        {
            return null;
        }

        return tournamentAchievementDto.Metric switch
        {
            TournamentAchievementMetric.Winner =>
                new AchievementDescription(
                    tournamentAchievementDto.Tournament.Name,
                    $"1 место из {tournamentAchievementDto.TournamentPlace?.PlayersCount.ToString() ?? "?"} участников",
                    tournamentAchievementDto.Tournament.Url
                ),
            TournamentAchievementMetric.Second =>
                new AchievementDescription(
                    tournamentAchievementDto.Tournament.Name,
                    $"2 место из {tournamentAchievementDto.TournamentPlace?.PlayersCount.ToString() ?? "?"} участников",
                    tournamentAchievementDto.Tournament.Url
                ),
            TournamentAchievementMetric.Third =>
                new AchievementDescription(
                    tournamentAchievementDto.Tournament.Name,
                    $"3 место из {tournamentAchievementDto.TournamentPlace?.PlayersCount.ToString() ?? "?"} участников",
                    tournamentAchievementDto.Tournament.Url
                ),
            TournamentAchievementMetric.Top10 =>
                new AchievementDescription(
                    tournamentAchievementDto.Tournament.Name,
                    $"Финалист турнира на {tournamentAchievementDto.TournamentPlace?.PlayersCount.ToString() ?? "?"} участников",
                    tournamentAchievementDto.Tournament.Url
                ),
            TournamentAchievementMetric.MostMafiaTournamentMorningShootPoints =>
                new AchievementDescription(
                    tournamentAchievementDto.Tournament.Name,
                    $"{tournamentAchievementDto.MetricValueToSmartString() ?? "?"} отстрелов",
                    tournamentAchievementDto.Tournament.Url
                ),
            TournamentAchievementMetric.MostMafiaCardRelativeTournamentMorningShootPoints =>
                new AchievementDescription(
                    tournamentAchievementDto.Tournament.Name,
                    $"{tournamentAchievementDto.MetricValueToSmartString() ?? "?"} отстрелов относительно числа красных карт",
                    tournamentAchievementDto.Tournament.Url
                ),
            TournamentAchievementMetric.MostCivilianTournamentPoints =>
                new AchievementDescription(
                    tournamentAchievementDto.Tournament.Name,
                    $"{tournamentAchievementDto.MetricValueToSmartString() ?? "?"} доп. баллов мирным",
                    tournamentAchievementDto.Tournament.Url
                ),
            TournamentAchievementMetric.MostCivilianCardRelativeTournamentPoints =>
                new AchievementDescription(
                    tournamentAchievementDto.Tournament.Name,
                    $"{tournamentAchievementDto.MetricValueToSmartString() ?? "?"} доп. баллов относительно числа мирных карт",
                    tournamentAchievementDto.Tournament.Url
                ),
            TournamentAchievementMetric.MostMafiaTournamentPoints =>
                new AchievementDescription(
                    tournamentAchievementDto.Tournament.Name,
                    $"{tournamentAchievementDto.MetricValueToSmartString() ?? "?"} доп. баллов мафией",
                    tournamentAchievementDto.Tournament.Url
                ),
            TournamentAchievementMetric.MostMafiaCardRelativeTournamentPoints =>
                new AchievementDescription(
                    tournamentAchievementDto.Tournament.Name,
                    $"{tournamentAchievementDto.MetricValueToSmartString() ?? "?"} доп. баллов относительно числа карт мафии",
                    tournamentAchievementDto.Tournament.Url
                ),
            TournamentAchievementMetric.MostSheriffTournamentPoints =>
                new AchievementDescription(
                    tournamentAchievementDto.Tournament.Name,
                    $"{tournamentAchievementDto.MetricValueToSmartString() ?? "?"} доп. баллов шерифом",
                    tournamentAchievementDto.Tournament.Url
                ),
            TournamentAchievementMetric.MostSheriffCardRelativeTournamentPoints =>
                new AchievementDescription(
                    tournamentAchievementDto.Tournament.Name,
                    $"{tournamentAchievementDto.MetricValueToSmartString() ?? "?"} доп. баллов относительно числа карт шерифа",
                    tournamentAchievementDto.Tournament.Url
                ),
            TournamentAchievementMetric.MostDonTournamentPoints =>
                new AchievementDescription(
                    tournamentAchievementDto.Tournament.Name,
                    $"{tournamentAchievementDto.MetricValueToSmartString() ?? "?"} доп. баллов доном",
                    tournamentAchievementDto.Tournament.Url
                ),
            TournamentAchievementMetric.MostDonCardRelativeTournamentPoints =>
                new AchievementDescription(
                    tournamentAchievementDto.Tournament.Name,
                    $"{tournamentAchievementDto.MetricValueToSmartString() ?? "?"} доп. баллов относительно числа карт дона",
                    tournamentAchievementDto.Tournament.Url
                ),
            TournamentAchievementMetric.MostTournamentPoints =>
                new AchievementDescription(
                    tournamentAchievementDto.Tournament.Name,
                    $"{tournamentAchievementDto.MetricValueToSmartString() ?? "?"} доп. баллов",
                    tournamentAchievementDto.Tournament.Url
                ),
            _ => null,
        };
    }
}

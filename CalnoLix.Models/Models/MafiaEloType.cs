namespace CalnoLix.Models;

/// <summary>
/// A rating table. The base values 0–6 are the classic Elo periods the filters offer; each has an
/// Elo 2.0 counterpart at base + 10 (see <c>CalnoLix.Utils.EloMappings</c>). URLs carry the number.
/// Several names are kept per value; the first of each group is the one <c>ToString()</c> gives.
/// </summary>
public enum MafiaEloType
{
    /// <summary>All tournaments since 2016.</summary>
    AllTime = 0,
    FullTime = AllTime,
    Elo = AllTime,
    Pure = AllTime,
    All = AllTime,

    /// <summary>Tournaments since 2022-01-01.</summary>
    PostChange = 1,
    Since2022 = PostChange,

    /// <summary>The last 12 months.</summary>
    OneYear = 2,
    LastYear = OneYear,

    Year2023 = 3,
    Year2024 = 4,
    Year2025 = 5,
    Year2026 = 6,

    /// <summary>Elo 2.0 over all tournaments: the site's main rating.</summary>
    AllTimeV2 = 10,
    RebuiltTimeBased = AllTimeV2,
    Elo2 = AllTimeV2,
    EloConditionalScore = AllTimeV2,
    Default = AllTimeV2,
    Ending = AllTimeV2,
    Global = AllTimeV2,
    Sfpl = AllTimeV2,
    CommonAllYearsEloIncludingAllGames = AllTimeV2,

    PostChangeV2 = 11,

    OneYearV2 = 12,
    CommonLastCalendarYear = OneYearV2,

    Year2023V2 = 13,
    Year2024V2 = 14,
    Year2025V2 = 15,

    /// <summary>Elo 2.0 for the current season.</summary>
    Year2026V2 = 16,
    CommonCurrentSeasonTotal = Year2026V2,
}

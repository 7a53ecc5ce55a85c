/*
 * Base class for Blazor components that show one player's statistics for a single role next to
 * global averages. The parent component supplies the player's role statistics, the global
 * statistics, a search URL and the filter values (organization, dates, online flag, game
 * statuses). Five computed properties each choose the average add-points dictionary that matches
 * SelectedOrganization. BuildRoleMetricKey builds a "Role.Property" key from the role in
 * Statistics.
 */
using CalnoLix.Models;
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.Models.DTOs.PlayerStatistics;
using Microsoft.AspNetCore.Components;

namespace CalnoLix.WebUI.Components.PlayerStatistics.New.Roles;

/// <summary>
/// TStatistics must derive from BaseRoleGlobalStatisticsDto, so derived components can read their
/// role's own global fields while this class reads the shared per-organization averages.
/// </summary>
public class BaseRoleStatisticsComponent<TStatistics> : BaseViewComponent
    where TStatistics : BaseRoleGlobalStatisticsDto
{
    [Parameter]
    public required IndividualPlayerRoleStatisticsDto Statistics { get; set; }

    [Parameter]
    public required TStatistics GlobalStatistics { get; set; }

    [Parameter]
    public required string BaseSearchGamesUrl { get; set; }

    /// <summary>
    /// When this is null, all five average properties below return null, because null matches no
    /// organization case.
    /// </summary>
    [Parameter]
    public MafiaOrganizations? SelectedOrganization { get; set; }

    [Parameter]
    public MafiaOrganizations[] Organizations { get; set; } = [];

    [Parameter]
    public DateTime? DateFrom { get; set; } = null;

    [Parameter]
    public DateTime? DateTo { get; set; } = null;

    [Parameter]
    public bool? Online { get; set; } = null;

    [Parameter]
    public GamesStatus[] GamesStatuses { get; set; } = [];

    /// <summary>
    /// Starts as null! with no null check here, so a parent must pass it before any code reads it.
    /// The outer key is a string and the inner key is a top category.
    /// </summary>
    [Parameter]
    public Dictionary<string, Dictionary<GlobalStatisticsTopEnum, List<MafiaPlayerMetricInfoDto>>> PercentileRankRandomPlayers { get; set; } = null!;

    /// <summary>
    /// For example, FIIM selects AvgAddPointsFIIM. An unlisted organization also yields null, and
    /// the ?. yields null if GlobalStatistics was never set.
    /// </summary>
    protected Dictionary<GlobalStatisticsTopEnum, double>? AverageAddPointsStatisticsForSelectedOrg
        => SelectedOrganization switch
        {
            MafiaOrganizations.IMafia => GlobalStatistics?.AvgAddPointsIMafia,
            MafiaOrganizations.FIIM => GlobalStatistics?.AvgAddPointsFIIM,
            MafiaOrganizations.EmotionGames => GlobalStatistics?.AvgAddPointsEmotionGames,
            MafiaOrganizations.MafGame => GlobalStatistics?.AvgAddPointsMafGame,
            _ => null,
        };

    /// <summary>
    /// Same organization mapping as above, over the first-blood averages; the next three properties
    /// repeat it for not-first-blood, win and lost.
    /// </summary>
    protected Dictionary<GlobalStatisticsTopEnum, double>? AverageAddPointsFirstBloodStatisticsForSelectedOrg
        => SelectedOrganization switch
        {
            MafiaOrganizations.IMafia => GlobalStatistics?.AvgAddPointsFirstBloodIMafia,
            MafiaOrganizations.FIIM => GlobalStatistics?.AvgAddPointsFirstBloodFIIM,
            MafiaOrganizations.EmotionGames => GlobalStatistics?.AvgAddPointsFirstBloodEmotionGames,
            MafiaOrganizations.MafGame => GlobalStatistics?.AvgAddPointsFirstBloodMafGame,
            _ => null,
        };

    protected Dictionary<GlobalStatisticsTopEnum, double>? AverageAddPointsNotFirstBloodStatisticsForSelectedOrg
        => SelectedOrganization switch
        {
            MafiaOrganizations.IMafia => GlobalStatistics?.AvgAddPointsNotFirstBloodIMafia,
            MafiaOrganizations.FIIM => GlobalStatistics?.AvgAddPointsNotFirstBloodFIIM,
            MafiaOrganizations.EmotionGames => GlobalStatistics?.AvgAddPointsNotFirstBloodEmotionGames,
            MafiaOrganizations.MafGame => GlobalStatistics?.AvgAddPointsNotFirstBloodMafGame,
            _ => null,
        };

    protected Dictionary<GlobalStatisticsTopEnum, double>? AverageAddPointsWinStatisticsForSelectedOrg
        => SelectedOrganization switch
        {
            MafiaOrganizations.IMafia => GlobalStatistics?.AvgAddPointsWinIMafia,
            MafiaOrganizations.FIIM => GlobalStatistics?.AvgAddPointsWinFIIM,
            MafiaOrganizations.EmotionGames => GlobalStatistics?.AvgAddPointsWinEmotionGames,
            MafiaOrganizations.MafGame => GlobalStatistics?.AvgAddPointsWinMafGame,
            _ => null,
        };

    /// <summary>
    /// Lost-game averages follow the same four organization cases and the same null fallback.
    /// </summary>
    protected Dictionary<GlobalStatisticsTopEnum, double>? AverageAddPointsLostStatisticsForSelectedOrg
        => SelectedOrganization switch
        {
            MafiaOrganizations.IMafia => GlobalStatistics?.AvgAddPointsLostIMafia,
            MafiaOrganizations.FIIM => GlobalStatistics?.AvgAddPointsLostFIIM,
            MafiaOrganizations.EmotionGames => GlobalStatistics?.AvgAddPointsLostEmotionGames,
            MafiaOrganizations.MafGame => GlobalStatistics?.AvgAddPointsLostMafGame,
            _ => null,
        };

    /// <summary>
    /// A Sheriff role with "WinRate" gives "Sheriff.WinRate". The null result comes only from a
    /// blank prefix.
    /// </summary>
    protected string? BuildRoleMetricKey(string propertyName)
    {
        string? rolePrefix = GetRolePrefix();

        return string.IsNullOrWhiteSpace(rolePrefix)
            ? null
            : $"{rolePrefix}.{propertyName}";
    }

    /// <summary>
    /// Reads Statistics.Role without a null check. Any role outside the four listed ones maps to
    /// "AllRoles", so the prefix shown here is never blank.
    /// </summary>
    private string? GetRolePrefix()
        => Statistics.Role switch
        {
            MafiaRolesEnum.Citizen => "Citizen",
            MafiaRolesEnum.Sheriff => "Sheriff",
            MafiaRolesEnum.Mafia => "Mafia",
            MafiaRolesEnum.Don => "Don",
            _ => "AllRoles",
        };
}

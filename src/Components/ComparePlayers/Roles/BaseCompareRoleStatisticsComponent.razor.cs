/*
 * Base for Blazor components that compare two players' role statistics against global averages. It
 * takes each player's per-role statistics, name and game-search URL, plus one global statistics
 * object and an optional organization filter. Five computed properties use SelectedOrganization to
 * choose among GlobalStatistics' organization-specific average-added-points dictionaries: overall,
 * win, first blood, not first blood and lost. Each one returns null when no organization is
 * selected, when the value matches none of the four listed cases, or when GlobalStatistics is
 * null. Because nothing is cached, changing a parameter is reflected on the next read.
 */
using CalnoLix.Models;
using CalnoLix.Models.DTOs.GlobalStatistics;
using CalnoLix.Models.DTOs.PlayerStatistics;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Components.Web.Virtualization;
using Microsoft.AspNetCore.Components.WebAssembly.Http;
using Microsoft.JSInterop;
using MudBlazor;
using MudBlazor.Services;
using System.Net.Http.Json;
using MudBlazor.Charts;
using NetcodeHub.Packages.Extensions.Clipboard;

namespace CalnoLix.WebUI.Components.ComparePlayers.Roles;

/// <summary>
/// The TStatistics constraint lets one comparison base serve every role-specific global DTO, since
/// BaseRoleGlobalStatisticsDto exposes all the AvgAddPoints dictionaries read below.
/// </summary>
public class
    BaseCompareRoleStatisticsComponent<
        TStatistics> : BaseViewComponent
    where TStatistics : BaseRoleGlobalStatisticsDto
{
    [Parameter]
    public required IndividualPlayerRoleStatisticsDto Statistics1 { get; set; }
    [Parameter]
    public required IndividualPlayerRoleStatisticsDto Statistics2 { get; set; }
    [Parameter]
    public required TStatistics GlobalStatistics { get; set; }
    [Parameter]
    public required string BaseSearchGamesUrl1 { get; set; }
    [Parameter]
    public required string BaseSearchGamesUrl2 { get; set; }

    [Parameter]
    public required string Player1Name { get; set; }
    [Parameter]
    public required string Player2Name { get; set; }

    /// <summary>
    /// With the default null, every AverageAddPoints property below falls to its discard arm and
    /// yields null.
    /// </summary>
    [Parameter]
    public MafiaOrganizations? SelectedOrganization { get; set; } = null;

    /// <summary>
    /// For example, when SelectedOrganization is FIIM this returns
    /// GlobalStatistics.AvgAddPointsFIIM, and when it is null the result is null.
    /// </summary>
    protected Dictionary<GlobalStatisticsTopEnum, double>? AverageAddPointsStatisticsForSelectedOrg
    {
        get
        {
            // The ?. operator turns a null GlobalStatistics into a null result instead of an
            // exception, and the switch runs again on every get.
            return SelectedOrganization switch
            {
                MafiaOrganizations.IMafia => GlobalStatistics?.AvgAddPointsIMafia,
                MafiaOrganizations.FIIM => GlobalStatistics?.AvgAddPointsFIIM,
                MafiaOrganizations.EmotionGames => GlobalStatistics?.AvgAddPointsEmotionGames,
                MafiaOrganizations.MafGame => GlobalStatistics?.AvgAddPointsMafGame,
                _ => null
            };
        }
    }
    /// <summary>
    /// This uses the same organization-to-dictionary mapping as the overall averages, but reads the
    /// win-only dictionaries.
    /// </summary>
    protected Dictionary<GlobalStatisticsTopEnum, double>? AverageAddPointsWinStatisticsForSelectedOrg
    {
        get
        {
            return SelectedOrganization switch
            {
                MafiaOrganizations.IMafia => GlobalStatistics?.AvgAddPointsWinIMafia,
                MafiaOrganizations.FIIM => GlobalStatistics?.AvgAddPointsWinFIIM,
                MafiaOrganizations.EmotionGames => GlobalStatistics?.AvgAddPointsWinEmotionGames,
                MafiaOrganizations.MafGame => GlobalStatistics?.AvgAddPointsWinMafGame,
                _ => null
            };
        }
    }
    /// <summary>
    /// Same mapping applied to the first-blood dictionaries, and it yields null under the same
    /// conditions.
    /// </summary>
    protected Dictionary<GlobalStatisticsTopEnum, double>? AverageAddPointsFirstBloodStatisticsForSelectedOrg
    {
        get
        {
            return SelectedOrganization switch
            {
                MafiaOrganizations.IMafia => GlobalStatistics?.AvgAddPointsFirstBloodIMafia,
                MafiaOrganizations.FIIM => GlobalStatistics?.AvgAddPointsFirstBloodFIIM,
                MafiaOrganizations.EmotionGames => GlobalStatistics?.AvgAddPointsFirstBloodEmotionGames,
                MafiaOrganizations.MafGame => GlobalStatistics?.AvgAddPointsFirstBloodMafGame,
                _ => null
            };
        }
    }

    /// <summary>
    /// Same mapping again, reading the not-first-blood dictionaries.
    /// </summary>
    protected Dictionary<GlobalStatisticsTopEnum, double>? AverageAddPointsNotFirstBloodStatisticsForSelectedOrg
    {
        get
        {
            return SelectedOrganization switch
            {
                MafiaOrganizations.IMafia => GlobalStatistics?.AvgAddPointsNotFirstBloodIMafia,
                MafiaOrganizations.FIIM => GlobalStatistics?.AvgAddPointsNotFirstBloodFIIM,
                MafiaOrganizations.EmotionGames => GlobalStatistics?.AvgAddPointsNotFirstBloodEmotionGames,
                MafiaOrganizations.MafGame => GlobalStatistics?.AvgAddPointsNotFirstBloodMafGame,
                _ => null
            };
        }
    }
    /// <summary>
    /// Same mapping applied to the lost-game dictionaries; every other value of
    /// SelectedOrganization yields null.
    /// </summary>
    protected Dictionary<GlobalStatisticsTopEnum, double>? AverageAddPointsLostStatisticsForSelectedOrg
    {
        get
        {
            return SelectedOrganization switch
            {
                MafiaOrganizations.IMafia => GlobalStatistics?.AvgAddPointsLostIMafia,
                MafiaOrganizations.FIIM => GlobalStatistics?.AvgAddPointsLostFIIM,
                MafiaOrganizations.EmotionGames => GlobalStatistics?.AvgAddPointsLostEmotionGames,
                MafiaOrganizations.MafGame => GlobalStatistics?.AvgAddPointsLostMafGame,
                _ => null
            };
        }
    }
}

/*
 * Places one player's per-role statistics against global distributions and collects the results in
 * a list of labelled values for a radar view. The caller passes the player's statistics object
 * and, optionally, one dictionary per metric, keyed by GlobalStatisticsTopEnum. Each time
 * parameters arrive, OnParametersSet clears and rebuilds that list from scratch, adding an entry
 * only for each dictionary that was supplied. The private helpers build dotted metric-key strings
 * from the statistics' role and the selected organization, and Open shows a dialog with the same
 * statistics object.
 */
using CalnoLix.WebUI.Components.Common;
using CalnoLix.WebUI.Components.Shared;
using Microsoft.AspNetCore.Components;
using MudBlazor;
using CalnoLix.WebUI.Helpers;
using CalnoLix.WebUI.Pages;
using CalnoLix.Models.DTOs.GlobalStatistics;
using System.Collections.Generic; // Added for Dictionary
using CalnoLix.Models.DTOs.PlayerStatistics;
using CalnoLix.Models;
using CalnoLix.Models.Queries;
using System;
using System.Threading.Tasks;

namespace CalnoLix.WebUI.Components.PlayerStatistics.New.Roles;

public partial class ReusableRoleStatisticsComponent : BaseViewComponent
{
    [Parameter, EditorRequired]
    public required string BaseSearchGamesUrl { get; set; }

    [Parameter, EditorRequired]
    public required IndividualPlayerRoleStatisticsDto Statistics { get; set; }
    [Parameter]
    public MafiaOrganizations[]? Organizations { get; set; }
    [Parameter]
    public DateTime? DateFrom { get; set; }
    [Parameter]
    public DateTime? DateTo { get; set; }
    [Parameter]
    public bool? Online { get; set; }
    [Parameter]
    public GamesStatus[]? GamesStatuses { get; set; }
    [Parameter]
    public Dictionary<GlobalStatisticsTopEnum, double>? WinRateGlobalStatistics { get; set; }
    [Parameter]
    public Dictionary<GlobalStatisticsTopEnum, double>? WinRateFirstBloodGlobalStatistics { get; set; }
    [Parameter]
    public Dictionary<GlobalStatisticsTopEnum, double>? WinRateNotFirstBloodGlobalStatistics { get; set; }
    [Parameter]
    public Dictionary<GlobalStatisticsTopEnum, double>? GamesWithAddPointsRateGlobalStatistics { get; set; }
    [Parameter]
    public Dictionary<GlobalStatisticsTopEnum, double>? GamesWithHighAddPointsRateGlobalStatistics { get; set; }
    [Parameter]
    public Dictionary<GlobalStatisticsTopEnum, double>? WinGamesWithAddPointsRateGlobalStatistics { get; set; }
    [Parameter]
    public Dictionary<GlobalStatisticsTopEnum, double>? LostGamesWithAddPointsRateGlobalStatistics { get; set; }
    [Parameter]
    public Dictionary<GlobalStatisticsTopEnum, double>? GamesWithNegativePointsRateGlobalStatistics { get; set; }
    [Parameter]
    public Dictionary<GlobalStatisticsTopEnum, double>? FirstBloodGlobalStatistics { get; set; }
    [Parameter]
    public Dictionary<GlobalStatisticsTopEnum, double>? LxGlobalStatistics { get; set; }
    [Parameter]
    public Dictionary<GlobalStatisticsTopEnum, double>? SheriffKillRateGlobalStatistics { get; set; }
    [Parameter]
    public Dictionary<GlobalStatisticsTopEnum, double>? AverageAddPointsGlobalStatistics { get; set; }
    [Parameter]
    public Dictionary<GlobalStatisticsTopEnum, double>? AverageAddPointsFirstBloodGlobalStatistics { get; set; }
    [Parameter]
    public Dictionary<GlobalStatisticsTopEnum, double>? AverageAddPointsNotFirstBloodGlobalStatistics { get; set; }
    [Parameter]
    public Dictionary<GlobalStatisticsTopEnum, double>? AverageAddPointsWinGlobalStatistics { get; set; }
    [Parameter]
    public Dictionary<GlobalStatisticsTopEnum, double>? AverageAddPointsLostGlobalStatistics { get; set; }
    [Parameter]
    public string? SeriesColor { get; set; }

    /// <summary>
    /// Each entry holds a full label, a short axis label and the value returned by
    /// RankingHelper.GetInterpolatedPercentile. OnParametersSet rebuilds the list on every
    /// parameter update, so entries appear in the order of its if-blocks.
    /// </summary>
    private List<(string Name, string ShortName, double Percentile)> statsForRadar = new();

    [Parameter]
    public MafiaOrganizations? SelectedOrganization { get; set; }

    [Parameter]
    public Dictionary<string, Dictionary<GlobalStatisticsTopEnum, List<MafiaPlayerMetricInfoDto>>>? PercentileRankRandomPlayers { get; set; }

    /// <summary>
    /// Reads through Statistics on every access and relies on Statistics.Player being set.
    /// </summary>
    private int PlayerId => Statistics.Player.PlayerId;

    // Helper to get the role prefix for the key (Citizen, Sheriff, Mafia, Don, AllRoles)
    private string GetRolePrefix()
    {
        // Any role other than the four listed, including an aggregate value, falls through to
        // "AllRoles", so every key built below has a non-empty prefix.
        return Statistics.Role switch
        {
            MafiaRolesEnum.Citizen => "Citizen",
            MafiaRolesEnum.Sheriff => "Sheriff",
            MafiaRolesEnum.Mafia => "Mafia",
            MafiaRolesEnum.Don => "Don",
            _ => "AllRoles"
        };
    }

    private string? BuildRoleMetricKey(string propertyName)
    {
        var prefix = GetRolePrefix();
        if (string.IsNullOrWhiteSpace(prefix)) return null;
        // For example, the Sheriff role with "WinRate" gives "Sheriff.WinRate".
        return prefix + "." + propertyName;
    }

    private string? GetAverageAddPointsMetricKey()
    {
        var prefix = GetRolePrefix();
        if (string.IsNullOrWhiteSpace(prefix)) return null;

        // The key joins the role prefix to a metric name that carries an organization suffix. For
        // example, Don with FIIM gives "Don.AvgAddPointsFIIM", and EG maps to the "EmotionGames"
        // suffix. A null SelectedOrganization, or any organization not listed, yields null.
        return SelectedOrganization switch
        {
            MafiaOrganizations.IMafia => prefix + ".AvgAddPointsIMafia",
            MafiaOrganizations.FIIM => prefix + ".AvgAddPointsFIIM",
            MafiaOrganizations.EG => prefix + ".AvgAddPointsEmotionGames",
            MafiaOrganizations.MafGame => prefix + ".AvgAddPointsMafGame",
            _ => null
        };
    }

    private string? GetAverageAddPointsWinMetricKey()
    {
        var prefix = GetRolePrefix();
        if (string.IsNullOrWhiteSpace(prefix)) return null;

        // Follows the same pattern as GetAverageAddPointsMetricKey with "AvgAddPointsWin" as the
        // base. For example, Mafia with IMafia gives "Mafia.AvgAddPointsWinIMafia", and a missing
        // or unlisted organization gives null.
        return SelectedOrganization switch
        {
            MafiaOrganizations.IMafia => prefix + ".AvgAddPointsWinIMafia",
            MafiaOrganizations.FIIM => prefix + ".AvgAddPointsWinFIIM",
            MafiaOrganizations.EG => prefix + ".AvgAddPointsWinEmotionGames",
            MafiaOrganizations.MafGame => prefix + ".AvgAddPointsWinMafGame",
            _ => null
        };
    }

    private string? GetAverageAddPointsFirstBloodMetricKey()
    {
        var prefix = GetRolePrefix();
        if (string.IsNullOrWhiteSpace(prefix)) return null;

        // Follows the same role-plus-organization pattern with the "AvgAddPointsFirstBlood" base.
        // For example, Citizen with MafGame gives "Citizen.AvgAddPointsFirstBloodMafGame".
        return SelectedOrganization switch
        {
            MafiaOrganizations.IMafia => prefix + ".AvgAddPointsFirstBloodIMafia",
            MafiaOrganizations.FIIM => prefix + ".AvgAddPointsFirstBloodFIIM",
            MafiaOrganizations.EG => prefix + ".AvgAddPointsFirstBloodEmotionGames",
            MafiaOrganizations.MafGame => prefix + ".AvgAddPointsFirstBloodMafGame",
            _ => null
        };
    }

    private string? GetAverageAddPointsNotFirstBloodMetricKey()
    {
        var prefix = GetRolePrefix();
        if (string.IsNullOrWhiteSpace(prefix)) return null;

        // Follows the same pattern with the "AvgAddPointsNotFirstBlood" base, and returns null
        // when no organization is listed.
        return SelectedOrganization switch
        {
            MafiaOrganizations.IMafia => prefix + ".AvgAddPointsNotFirstBloodIMafia",
            MafiaOrganizations.FIIM => prefix + ".AvgAddPointsNotFirstBloodFIIM",
            MafiaOrganizations.EG => prefix + ".AvgAddPointsNotFirstBloodEmotionGames",
            MafiaOrganizations.MafGame => prefix + ".AvgAddPointsNotFirstBloodMafGame",
            _ => null
        };
    }

    private string? GetAverageAddPointsLostMetricKey()
    {
        var prefix = GetRolePrefix();
        if (string.IsNullOrWhiteSpace(prefix)) return null;

        // Follows the same pattern with the "AvgAddPointsLost" base. For example, Sheriff with EG
        // gives "Sheriff.AvgAddPointsLostEmotionGames".
        return SelectedOrganization switch
        {
            MafiaOrganizations.IMafia => prefix + ".AvgAddPointsLostIMafia",
            MafiaOrganizations.FIIM => prefix + ".AvgAddPointsLostFIIM",
            MafiaOrganizations.EG => prefix + ".AvgAddPointsLostEmotionGames",
            MafiaOrganizations.MafGame => prefix + ".AvgAddPointsLostMafGame",
            _ => null
        };
    }

    /// <summary>
    /// Losses are derived as games minus wins. For example, 20 games with 12 wins gives 8.
    /// </summary>
    private int? TotalGamesLost => Statistics.GamesCount - Statistics.Wins;

    private async Task Open()
    {
        // MudBlazor matches the "Statistics" key by name to a parameter of LxStatisticsDialog, so
        // renaming either side breaks the hand-off.
        var parameters = new DialogParameters
            {
                { "Statistics", Statistics }
            };

        await DialogService.ShowAsync<LxStatisticsDialog>("Статистика по ЛХ", parameters);
    }

    protected override void OnParametersSet()
    {
        base.OnParametersSet();

        // Clearing first keeps repeated parameter updates from appending duplicate axes to the
        // list.
        statsForRadar.Clear();

        if (WinRateGlobalStatistics != null)
        {
            // The player's rate is stored as a percentage and divided by 100 before comparison.
            // For example, a 55 win rate is looked up as 0.55 in the global dictionary.
            double myDecimalResult = Statistics.WinRate / 100.0;
            var interpolatedResult = RankingHelper.GetInterpolatedPercentile(myDecimalResult, WinRateGlobalStatistics);
            statsForRadar.Add(("Винрейт", "Винрейт", interpolatedResult));
        }
        if (GamesWithHighAddPointsRateGlobalStatistics != null)
        {
            double myDecimalResult = Statistics.GamesWithHighAddPointsRate / 100.0;
            var interpolatedResult = RankingHelper.GetInterpolatedPercentile(myDecimalResult, GamesWithHighAddPointsRateGlobalStatistics);
            statsForRadar.Add(("% игр с высоким доп.баллом", "%(++)", interpolatedResult));
        }
        if (GamesWithAddPointsRateGlobalStatistics != null)
        {
            double myDecimalResult = Statistics.GamesWithAddPointsRate / 100.0;
            var interpolatedResult = RankingHelper.GetInterpolatedPercentile(myDecimalResult, GamesWithAddPointsRateGlobalStatistics);
            statsForRadar.Add(("% игр с доп.баллом", "%(+)", interpolatedResult));
        }
        // The average-bonus metrics are passed as they are, without the /100 scaling used for the
        // rate metrics.
        if (AverageAddPointsGlobalStatistics != null)
        {
            var interpolatedResult = RankingHelper.GetInterpolatedPercentile(Statistics.AverageBonus, AverageAddPointsGlobalStatistics);
            statsForRadar.Add(("Средний доп", "M(+)", interpolatedResult));
        }
        if (AverageAddPointsFirstBloodGlobalStatistics != null)
        {
            var interpolatedResult = RankingHelper.GetInterpolatedPercentile(Statistics.AverageBonusInFirstBloodGames, AverageAddPointsFirstBloodGlobalStatistics);
            statsForRadar.Add(("Средний балл ПУ", "M(ПУ)", interpolatedResult));
        }
        if (AverageAddPointsNotFirstBloodGlobalStatistics != null)
        {
            var interpolatedResult = RankingHelper.GetInterpolatedPercentile(Statistics.AverageBonusInNotFirstBloodGames, AverageAddPointsNotFirstBloodGlobalStatistics);
            statsForRadar.Add(("Средний балл неПУ", "M(неПУ)", interpolatedResult));
        }
        if (WinGamesWithAddPointsRateGlobalStatistics != null)
        {
            // Uses the same percentage-to-fraction step. For example, a 40 rate of winning games
            // with an added point becomes 0.4.
            double myDecimalResult = Statistics.GamesWithAddPointsWinRate / 100.0;
            var interpolatedResult = RankingHelper.GetInterpolatedPercentile(myDecimalResult, WinGamesWithAddPointsRateGlobalStatistics);
            statsForRadar.Add(("% побед с доп. баллом", "%(Поб+)", interpolatedResult));
        }
        if (AverageAddPointsWinGlobalStatistics != null)
        {
            var interpolatedResult = RankingHelper.GetInterpolatedPercentile(Statistics.AverageBonusWon, AverageAddPointsWinGlobalStatistics);
            statsForRadar.Add(("Средний доп при победе", "M(Поб)", interpolatedResult));
        }
        if (LostGamesWithAddPointsRateGlobalStatistics != null)
        {
            double myDecimalResult = Statistics.GamesWithAddPointsLostRate / 100.0;
            var interpolatedResult = RankingHelper.GetInterpolatedPercentile(myDecimalResult, LostGamesWithAddPointsRateGlobalStatistics);
            statsForRadar.Add(("% поражений с доп. баллом", "%(Пор+)", interpolatedResult));
        }
        if (AverageAddPointsLostGlobalStatistics != null)
        {
            var interpolatedResult = RankingHelper.GetInterpolatedPercentile(Statistics.AverageBonusLost, AverageAddPointsLostGlobalStatistics);
            statsForRadar.Add(("Средний доп при поражении", "M(Пор)", interpolatedResult));
        }
        if (FirstBloodGlobalStatistics != null)
        {
            double myDecimalResult = Statistics.FirstBloodRate / 100.0;
            var interpolatedResult = RankingHelper.GetInterpolatedPercentile(myDecimalResult, FirstBloodGlobalStatistics);
            statsForRadar.Add(("% ПУ", "ПУ", interpolatedResult));
        }
        if (WinRateFirstBloodGlobalStatistics != null)
        {
            double myDecimalResult = Statistics.WinRateInFirstBloodGames / 100.0;
            var interpolatedResult = RankingHelper.GetInterpolatedPercentile(myDecimalResult, WinRateFirstBloodGlobalStatistics);
            statsForRadar.Add(("Винрейт ПУ", "WR(ПУ)", interpolatedResult));
        }
        if (WinRateNotFirstBloodGlobalStatistics != null)
        {
            double myDecimalResult = Statistics.WinRateInNotFirstBloodGames / 100.0;
            var interpolatedResult = RankingHelper.GetInterpolatedPercentile(myDecimalResult, WinRateNotFirstBloodGlobalStatistics);
            statsForRadar.Add(("Винрейт неПУ", "WR(неПУ)", interpolatedResult));
        }
        // The interpolated value is stored as 100 minus the result, so a higher share of games
        // with negative points plots lower on the radar. The label describes games without a minus
        // to match that inversion.
        if (GamesWithNegativePointsRateGlobalStatistics != null)
        {
            double myDecimalResult = Statistics.GamesWithNegativePointsRate / 100.0;
            var interpolatedResult = RankingHelper.GetInterpolatedPercentile(myDecimalResult, GamesWithNegativePointsRateGlobalStatistics);
            statsForRadar.Add(("% игр без минуса", "—", 100 - interpolatedResult));
        }
        if (LxGlobalStatistics != null)
        {
            // Unlike the other rate metrics, LxRate is compared without dividing by 100.
            double myDecimalResult = Statistics.LxRate;
            var interpolatedResult = RankingHelper.GetInterpolatedPercentile(myDecimalResult, LxGlobalStatistics);
            statsForRadar.Add(("Средний Лучший Ход", "ЛХ", interpolatedResult));
        }
        if (SheriffKillRateGlobalStatistics != null)
        {
            // Uses the same /100 scaling as the other percentage rates. This is the last entry
            // added, so it ends up as the final axis in the list.
            double myDecimalResult = Statistics.SheriffKillRate / 100.0;
            var interpolatedResult = RankingHelper.GetInterpolatedPercentile(myDecimalResult, SheriffKillRateGlobalStatistics);
            statsForRadar.Add(("% убийств шерифа в первую ночь", "Ш ПУ", interpolatedResult));
        }
    }
}

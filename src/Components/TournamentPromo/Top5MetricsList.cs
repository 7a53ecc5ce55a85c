/*
 * Builds several top-five player rankings from one list of per-player statistics, then reports
 * which of those rankings a single player appears in. The rankings cover Elo, role-based rates,
 * games played and achievement counts. Init must run first. It filters each ranking by a minimum
 * count, sorts it, keeps at most five entries and stores only their PlayerInfo objects in the
 * properties. GetTop5Metrics then checks a player's info against every stored list, builds a label
 * from the 1-based position, and pairs it with a formatted value read from the statistics passed
 * in. GetAllTimeTop5Metrics and GetFilteredTop5Metrics split that output by matching text inside
 * the labels, so the label wording and IsAllTimeMetric must stay in step.
 */
using CalnoLix.Models.DTOs;
using CalnoLix.Models.DTOs.PlayerStatistics;

namespace CalnoLix.WebUI.Components.TournamentPromo;

/// <summary>
/// Holds state between Init and the lookup methods. Every list property starts null, and a lookup
/// made before Init returns an empty list, because each membership check uses a null-conditional
/// call compared with true. Calling Init again replaces every list. Each list is in rank order,
/// with index 0 meaning rank 1, and it can hold fewer than five entries when fewer players pass its
/// filter.
/// </summary>
public class Top5MetricsList
{
    //ELO
    public List<MafiaPlayerInfoDto> Top5ByGlobalElo { get; set; }
    /// <summary>
    /// The two Elo rankings have no minimum-games filter, so every player takes part. A player
    /// whose Elo chain is null sorts after all players who have a value.
    /// </summary>
    public List<MafiaPlayerInfoDto> Top5ByLastYearElo { get; set; }

    //AVERAGE_LX
    public List<MafiaPlayerInfoDto> Top5ByAverageLx { get; set; }
    /// <summary>
    /// The all-role LX ranking requires more than 10 first-blood entries. The citizen and sheriff
    /// LX rankings below require more than 5. All three gate on CountOfFirstBlood, not on games
    /// played.
    /// </summary>
    public List<MafiaPlayerInfoDto> Top5ByAverageLxCitizen { get; set; }
    public List<MafiaPlayerInfoDto> Top5ByAverageLxSheriff { get; set; }

    //FIRST_BLOOD_RATE
    public List<MafiaPlayerInfoDto> Top5ByFirstBloodRate { get; set; }
    /// <summary>
    /// All three first-blood rankings require CountOfFirstBlood above 10 in their own role
    /// statistics.
    /// </summary>
    public List<MafiaPlayerInfoDto> Top5ByFirstBloodRateCitizen { get; set; }
    public List<MafiaPlayerInfoDto> Top5ByFirstBloodRateSheriff { get; set; }

    //WINRATE
    public List<MafiaPlayerInfoDto> Top5ByWinrateCitizen { get; set; }
    /// <summary>
    /// The win-rate gates differ by role: citizen needs more than 50 games, sheriff more than 10,
    /// mafia more than 20 and don more than 10. There is no all-role win-rate ranking.
    /// </summary>
    public List<MafiaPlayerInfoDto> Top5ByWinrateSheriff { get; set; }
    public List<MafiaPlayerInfoDto> Top5ByWinrateMafia { get; set; }
    public List<MafiaPlayerInfoDto> Top5ByWinrateDon { get; set; }

    //GAMES_WITH_ADD_POINTS_RATE
    public List<MafiaPlayerInfoDto> Top5ByGamesWithAddPointsRate { get; set; }
    /// <summary>
    /// The add-points groups reuse the per-role gates of the win-rate rankings. Their all-role
    /// lists need more than 50 games in AllRoleStatistics.
    /// </summary>
    public List<MafiaPlayerInfoDto> Top5ByGamesWithAddPointsRateCitizen { get; set; }
    public List<MafiaPlayerInfoDto> Top5ByGamesWithAddPointsRateSheriff { get; set; }
    public List<MafiaPlayerInfoDto> Top5ByGamesWithAddPointsRateMafia { get; set; }
    public List<MafiaPlayerInfoDto> Top5ByGamesWithAddPointsRateDon { get; set; }
    
    //GAMES_WITH_ADD_POINTS_WINRATE
    public List<MafiaPlayerInfoDto> Top5ByGamesWithAddPointsWinRate { get; set; }
    public List<MafiaPlayerInfoDto> Top5ByGamesWithAddPointsWinRateCitizen { get; set; }
    public List<MafiaPlayerInfoDto> Top5ByGamesWithAddPointsWinRateSheriff { get; set; }
    public List<MafiaPlayerInfoDto> Top5ByGamesWithAddPointsWinRateMafia { get; set; }
    public List<MafiaPlayerInfoDto> Top5ByGamesWithAddPointsWinRateDon { get; set; }
    
    //GAMES_WITH_ADD_POINTS_LOST_RATE
    public List<MafiaPlayerInfoDto> Top5ByGamesWithAddPointsLostRate { get; set; }
    public List<MafiaPlayerInfoDto> Top5ByGamesWithAddPointsLostRateCitizen { get; set; }
    public List<MafiaPlayerInfoDto> Top5ByGamesWithAddPointsLostRateSheriff { get; set; }
    public List<MafiaPlayerInfoDto> Top5ByGamesWithAddPointsLostRateMafia { get; set; }
    public List<MafiaPlayerInfoDto> Top5ByGamesWithAddPointsLostRateDon { get; set; }
    
    //GAMES_WITH_HIGH_ADD_POINTS_RATE
    public List<MafiaPlayerInfoDto> Top5ByGamesWithHighAddPointsRate { get; set; }
    public List<MafiaPlayerInfoDto> Top5ByGamesWithHighAddPointsRateCitizen { get; set; }
    public List<MafiaPlayerInfoDto> Top5ByGamesWithHighAddPointsRateSheriff { get; set; }
    public List<MafiaPlayerInfoDto> Top5ByGamesWithHighAddPointsRateMafia { get; set; }
    public List<MafiaPlayerInfoDto> Top5ByGamesWithHighAddPointsRateDon { get; set; }
    
    //GAMES_WITH_NEGATIVE_POINTS_RATE
    public List<MafiaPlayerInfoDto> Top5ByGamesWithNegativePointsRate { get; set; }
    /// <summary>
    /// These lists are ranked with the lowest negative-points rate first, unlike the other rate
    /// rankings.
    /// </summary>
    public List<MafiaPlayerInfoDto> Top5ByGamesWithNegativePointsRateCitizen { get; set; }
    public List<MafiaPlayerInfoDto> Top5ByGamesWithNegativePointsRateSheriff { get; set; }
    public List<MafiaPlayerInfoDto> Top5ByGamesWithNegativePointsRateMafia { get; set; }
    public List<MafiaPlayerInfoDto> Top5ByGamesWithNegativePointsRateDon { get; set; }
    
    //GAMES_WITH_SHERIFF_KILLED_RATE
    public List<MafiaPlayerInfoDto> Top5ByGamesWithSheriffKilledRateBlack { get; set; }
    /// <summary>
    /// The Black list reads AllRoleStatistics with a gate of more than 20 games. The Mafia and Don
    /// lists use their own role statistics.
    /// </summary>
    public List<MafiaPlayerInfoDto> Top5ByGamesWithSheriffKilledRateMafia { get; set; }
    public List<MafiaPlayerInfoDto> Top5ByGamesWithSheriffKilledRateDon { get; set; }

    //ACHIEVEMENT_COUNT
    public List<MafiaPlayerInfoDto> Top5ByMvpCount { get; set; }
    /// <summary>
    /// Achievement rankings leave out players whose count is zero, so these lists are often shorter
    /// than five.
    /// </summary>
    public List<MafiaPlayerInfoDto> Top5ByBestCitizenCount { get; set; }
    public List<MafiaPlayerInfoDto> Top5ByBestMafiaCount { get; set; }
    public List<MafiaPlayerInfoDto> Top5ByBestSheriffCount { get; set; }
    public List<MafiaPlayerInfoDto> Top5ByBestDonCount { get; set; }
    public List<MafiaPlayerInfoDto> Top5ByFirstPlaceCount { get; set; }
    public List<MafiaPlayerInfoDto> Top5BySecondPlaceCount { get; set; }
    public List<MafiaPlayerInfoDto> Top5ByThirdPlaceCount { get; set; }
    public List<MafiaPlayerInfoDto> Top5ByTop10Count { get; set; }

    //OTHER
    public List<MafiaPlayerInfoDto> Top5ByNumberOfGames { get; set; }
    
    /// <summary>
    /// Each assignment reads only the statistics list and overwrites one property, so the
    /// statements can be reordered freely. An empty list leaves every ranking empty. A null list
    /// makes the first LINQ call throw. Every entry needs non-null role statistics objects, because
    /// they are read without checks. Thresholds use a strict greater-than, so a player exactly at a
    /// limit is left out.
    /// </summary>
    public void Init(List<IndividualPlayerStatisticsDto> statistics)
    {
        // Sorting a nullable decimal in descending order puts nulls last. Example: Elo values
        // 1600, null and 1550 come out as 1600, 1550, null. With only three players, the null
        // player still takes rank 3. Equal values keep their input order, because LINQ ordering is
        // stable.
        Top5ByGlobalElo = statistics.OrderByDescending(x => x.GlobalCurrentAndMaxElo?.CurrentElo?.EloAfter).Take(5)
            .Select(v => v.PlayerInfo).ToList();
        Top5ByLastYearElo = statistics.OrderByDescending(x => x.LastYearCurrentAndMaxElo?.CurrentElo?.EloAfter).Take(5)
            .Select(v => v.PlayerInfo).ToList();
        // More than 10 means at least 11 first-blood entries. A player with exactly 10 is
        // excluded, whatever their LxRate.
        Top5ByAverageLx = statistics.Where(v => v.AllRoleStatistics.CountOfFirstBlood > 10)
            .OrderByDescending(x => x.AllRoleStatistics.LxRate).Take(5)
            .Select(v => v.PlayerInfo).ToList();
        // The citizen and sheriff LX lists use a lower gate of 5, unlike the all-role list above.
        Top5ByAverageLxCitizen = statistics.Where(v => v.CitizenRoleStatistics.CountOfFirstBlood > 5)
            .OrderByDescending(x => x.CitizenRoleStatistics.LxRate).Take(5).Select(v => v.PlayerInfo).ToList();
        Top5ByAverageLxSheriff = statistics.Where(v => v.SheriffRoleStatistics.CountOfFirstBlood > 5)
            .OrderByDescending(x => x.SheriffRoleStatistics.LxRate).Take(5)
            .Select(v => v.PlayerInfo).ToList();
        // The first-blood rate rankings share the CountOfFirstBlood gate of more than 10 for all
        // roles, including citizen and sheriff.
        Top5ByFirstBloodRate = statistics.Where(v => v.AllRoleStatistics.CountOfFirstBlood > 10)
            .OrderByDescending(x => x.AllRoleStatistics.FirstBloodRate).Take(5)
            .Select(v => v.PlayerInfo).ToList();
        Top5ByFirstBloodRateCitizen = statistics.Where(v => v.CitizenRoleStatistics.CountOfFirstBlood > 10)
            .OrderByDescending(x => x.CitizenRoleStatistics.FirstBloodRate).Take(5).Select(v => v.PlayerInfo).ToList();
        Top5ByFirstBloodRateSheriff = statistics.Where(v => v.SheriffRoleStatistics.CountOfFirstBlood > 10)
            .OrderByDescending(x => x.SheriffRoleStatistics.FirstBloodRate).Take(5)
            .Select(v => v.PlayerInfo).ToList();
        // Ties in win rate keep the order of the input list, because no secondary key is given.
        Top5ByWinrateCitizen = statistics.Where(v => v.CitizenRoleStatistics.GamesCount > 50)
            .OrderByDescending(x => x.CitizenRoleStatistics.WinRate).Take(5)
            .Select(v => v.PlayerInfo).ToList();
        Top5ByWinrateSheriff = statistics.Where(v => v.SheriffRoleStatistics.GamesCount > 10)
            .OrderByDescending(x => x.SheriffRoleStatistics.WinRate).Take(5)
            .Select(v => v.PlayerInfo).ToList();
        Top5ByWinrateMafia = statistics.Where(v => v.MafiaRoleStatistics.GamesCount > 20)
            .OrderByDescending(x => x.MafiaRoleStatistics.WinRate).Take(5)
            .Select(v => v.PlayerInfo).ToList();
        Top5ByWinrateDon = statistics.Where(v => v.DonRoleStatistics.GamesCount > 10)
            .OrderByDescending(x => x.DonRoleStatistics.WinRate).Take(5)
            .Select(v => v.PlayerInfo).ToList();
        // Changing a role's minimum games means editing every ranking that uses that role, since
        // the thresholds are repeated in each one.
        Top5ByGamesWithAddPointsRate = statistics.Where(v => v.AllRoleStatistics.GamesCount > 50)
            .OrderByDescending(x => x.AllRoleStatistics.GamesWithAddPointsRate).Take(5)
            .Select(v => v.PlayerInfo).ToList();
        Top5ByGamesWithAddPointsRateCitizen = statistics.Where(v => v.CitizenRoleStatistics.GamesCount > 50)
            .OrderByDescending(x => x.CitizenRoleStatistics.GamesWithAddPointsRate).Take(5)
            .Select(v => v.PlayerInfo).ToList();
        Top5ByGamesWithAddPointsRateSheriff = statistics.Where(v => v.SheriffRoleStatistics.GamesCount > 10)
            .OrderByDescending(x => x.SheriffRoleStatistics.GamesWithAddPointsRate).Take(5)
            .Select(v => v.PlayerInfo).ToList();
        Top5ByGamesWithAddPointsRateMafia = statistics.Where(v => v.MafiaRoleStatistics.GamesCount > 20)
            .OrderByDescending(x => x.MafiaRoleStatistics.GamesWithAddPointsRate).Take(5)
            .Select(v => v.PlayerInfo).ToList();
        Top5ByGamesWithAddPointsRateDon = statistics.Where(v => v.DonRoleStatistics.GamesCount > 10)
            .OrderByDescending(x => x.DonRoleStatistics.GamesWithAddPointsRate).Take(5).Select(v => v.PlayerInfo)
            .ToList();   
        // Same filters as the add-points-rate lists, ranked by GamesWithAddPointsWinRate.
        Top5ByGamesWithAddPointsWinRate = statistics.Where(v => v.AllRoleStatistics.GamesCount > 50)
            .OrderByDescending(x => x.AllRoleStatistics.GamesWithAddPointsWinRate).Take(5)
            .Select(v => v.PlayerInfo).ToList();
        Top5ByGamesWithAddPointsWinRateCitizen = statistics.Where(v => v.CitizenRoleStatistics.GamesCount > 50)
            .OrderByDescending(x => x.CitizenRoleStatistics.GamesWithAddPointsWinRate).Take(5)
            .Select(v => v.PlayerInfo).ToList();
        Top5ByGamesWithAddPointsWinRateSheriff = statistics.Where(v => v.SheriffRoleStatistics.GamesCount > 10)
            .OrderByDescending(x => x.SheriffRoleStatistics.GamesWithAddPointsWinRate).Take(5)
            .Select(v => v.PlayerInfo).ToList();
        Top5ByGamesWithAddPointsWinRateMafia = statistics.Where(v => v.MafiaRoleStatistics.GamesCount > 20)
            .OrderByDescending(x => x.MafiaRoleStatistics.GamesWithAddPointsWinRate).Take(5)
            .Select(v => v.PlayerInfo).ToList();
        Top5ByGamesWithAddPointsWinRateDon = statistics.Where(v => v.DonRoleStatistics.GamesCount > 10)
            .OrderByDescending(x => x.DonRoleStatistics.GamesWithAddPointsWinRate).Take(5).Select(v => v.PlayerInfo)
            .ToList();  
        // Same filters again, ranked by GamesWithAddPointsLostRate from highest to lowest.
        Top5ByGamesWithAddPointsLostRate = statistics.Where(v => v.AllRoleStatistics.GamesCount > 50)
            .OrderByDescending(x => x.AllRoleStatistics.GamesWithAddPointsLostRate).Take(5)
            .Select(v => v.PlayerInfo).ToList();
        Top5ByGamesWithAddPointsLostRateCitizen = statistics.Where(v => v.CitizenRoleStatistics.GamesCount > 50)
            .OrderByDescending(x => x.CitizenRoleStatistics.GamesWithAddPointsLostRate).Take(5)
            .Select(v => v.PlayerInfo).ToList();
        Top5ByGamesWithAddPointsLostRateSheriff = statistics.Where(v => v.SheriffRoleStatistics.GamesCount > 10)
            .OrderByDescending(x => x.SheriffRoleStatistics.GamesWithAddPointsLostRate).Take(5)
            .Select(v => v.PlayerInfo).ToList();
        Top5ByGamesWithAddPointsLostRateMafia = statistics.Where(v => v.MafiaRoleStatistics.GamesCount > 20)
            .OrderByDescending(x => x.MafiaRoleStatistics.GamesWithAddPointsLostRate).Take(5)
            .Select(v => v.PlayerInfo).ToList();
        Top5ByGamesWithAddPointsLostRateDon = statistics.Where(v => v.DonRoleStatistics.GamesCount > 10)
            .OrderByDescending(x => x.DonRoleStatistics.GamesWithAddPointsLostRate).Take(5).Select(v => v.PlayerInfo)
            .ToList();    
        // Same filters, ranked by GamesWithHighAddPointsRate from highest to lowest.
        Top5ByGamesWithHighAddPointsRate = statistics.Where(v => v.AllRoleStatistics.GamesCount > 50)
            .OrderByDescending(x => x.AllRoleStatistics.GamesWithHighAddPointsRate).Take(5)
            .Select(v => v.PlayerInfo).ToList();
        Top5ByGamesWithHighAddPointsRateCitizen = statistics.Where(v => v.CitizenRoleStatistics.GamesCount > 50)
            .OrderByDescending(x => x.CitizenRoleStatistics.GamesWithHighAddPointsRate).Take(5)
            .Select(v => v.PlayerInfo).ToList();
        Top5ByGamesWithHighAddPointsRateSheriff = statistics.Where(v => v.SheriffRoleStatistics.GamesCount > 10)
            .OrderByDescending(x => x.SheriffRoleStatistics.GamesWithHighAddPointsRate).Take(5)
            .Select(v => v.PlayerInfo).ToList();
        Top5ByGamesWithHighAddPointsRateMafia = statistics.Where(v => v.MafiaRoleStatistics.GamesCount > 20)
            .OrderByDescending(x => x.MafiaRoleStatistics.GamesWithHighAddPointsRate).Take(5)
            .Select(v => v.PlayerInfo).ToList();
        Top5ByGamesWithHighAddPointsRateDon = statistics.Where(v => v.DonRoleStatistics.GamesCount > 10)
            .OrderByDescending(x => x.DonRoleStatistics.GamesWithHighAddPointsRate).Take(5).Select(v => v.PlayerInfo)
            .ToList();
        // Ranked ascending, so the lowest rate gets rank 1. Ties go to the player with more games.
        // Example: A has 2% over 60 games, B has 2% over 90 games and C has 1% over 55 games. The
        // order is C, B, A.
        Top5ByGamesWithNegativePointsRate =  statistics.Where(v => v.AllRoleStatistics.GamesCount > 50)
            .OrderBy(x => x.AllRoleStatistics.GamesWithNegativePointsRate).ThenByDescending(v => v.AllRoleStatistics.GamesCount).Take(5)
            .Select(v => v.PlayerInfo).ToList();
        Top5ByGamesWithNegativePointsRateCitizen = statistics.Where(v => v.CitizenRoleStatistics.GamesCount > 50)
            .OrderBy(x => x.CitizenRoleStatistics.GamesWithNegativePointsRate).ThenByDescending(v => v.CitizenRoleStatistics.GamesCount).Take(5)
            .Select(v => v.PlayerInfo).ToList();
        Top5ByGamesWithNegativePointsRateSheriff = statistics.Where(v => v.SheriffRoleStatistics.GamesCount > 10)
            .OrderBy(x => x.SheriffRoleStatistics.GamesWithNegativePointsRate).ThenByDescending(v => v.SheriffRoleStatistics.GamesCount).Take(5)
            .Select(v => v.PlayerInfo).ToList();
        Top5ByGamesWithNegativePointsRateMafia = statistics.Where(v => v.MafiaRoleStatistics.GamesCount > 20)
            .OrderBy(x => x.MafiaRoleStatistics.GamesWithNegativePointsRate).ThenByDescending(v => v.MafiaRoleStatistics.GamesCount).Take(5)
            .Select(v => v.PlayerInfo).ToList();
        Top5ByGamesWithNegativePointsRateDon = statistics.Where(v => v.DonRoleStatistics.GamesCount > 10)
            .OrderBy(x => x.DonRoleStatistics.GamesWithNegativePointsRate).ThenByDescending(v => v.DonRoleStatistics.GamesCount).Take(5).Select(v => v.PlayerInfo)
            .ToList();    
        // This ranking uses the all-role SheriffKillRate with a gate of more than 20 all-role
        // games, while the label it produces carries no role suffix.
        Top5ByGamesWithSheriffKilledRateBlack = statistics.Where(v => v.AllRoleStatistics.GamesCount > 20)
            .OrderByDescending(x => x.AllRoleStatistics.SheriffKillRate).Take(5)
            .Select(v => v.PlayerInfo).ToList();
        Top5ByGamesWithSheriffKilledRateMafia = statistics.Where(v => v.MafiaRoleStatistics.GamesCount > 20)
            .OrderByDescending(x => x.MafiaRoleStatistics.SheriffKillRate).Take(5)
            .Select(v => v.PlayerInfo).ToList();
        Top5ByGamesWithSheriffKilledRateDon = statistics.Where(v => v.DonRoleStatistics.GamesCount > 10)
            .OrderByDescending(x => x.DonRoleStatistics.SheriffKillRate).Take(5).Select(v => v.PlayerInfo)
            .ToList();   
        // No filter is applied, so with five or more players this list is always full. Ties keep
        // input order.
        Top5ByNumberOfGames = statistics.OrderByDescending(x => x.AllRoleStatistics.GamesCount).Take(5)
            .Select(v => v.PlayerInfo).ToList();
        // Each achievement ranking goes through the same helper, which drops zero counts and
        // breaks ties by tournaments played.
        Top5ByMvpCount = CreateTop5ByAchievementCount(statistics, v => v.MvpCount);
        Top5ByBestCitizenCount = CreateTop5ByAchievementCount(statistics, v => v.BestCitizenCount);
        Top5ByBestMafiaCount = CreateTop5ByAchievementCount(statistics, v => v.BestMafiaCount);
        Top5ByBestSheriffCount = CreateTop5ByAchievementCount(statistics, v => v.BestSheriffCount);
        Top5ByBestDonCount = CreateTop5ByAchievementCount(statistics, v => v.BestDonCount);
        Top5ByFirstPlaceCount = CreateTop5ByAchievementCount(statistics, v => v.FirstPlaceCount);
        Top5BySecondPlaceCount = CreateTop5ByAchievementCount(statistics, v => v.SecondPlaceCount);
        Top5ByThirdPlaceCount = CreateTop5ByAchievementCount(statistics, v => v.ThirdPlaceCount);
        Top5ByTop10Count = CreateTop5ByAchievementCount(statistics, v => v.Top10Count);
    }

    /// <summary>
    /// playerInfo decides membership, while playerStatistics supplies the displayed values. The
    /// code does not check that the two belong to the same player. Each value is formatted before
    /// its membership check, whether or not it is used. Entries come out in the fixed order of the
    /// statements below, not sorted by rank, and one player can collect many entries.
    /// </summary>
    public List<(string Metric, string Value)> GetTop5Metrics(IndividualPlayerStatisticsDto playerStatistics,  MafiaPlayerInfoDto playerInfo)
    {
        List<(string, string)> metrics = new List<(string, string)>();
        // A null anywhere in the Elo chain shows as 0. A decimal formats with its stored digits
        // and the current culture's separator.
        decimal globalElo = playerStatistics.GlobalCurrentAndMaxElo?.CurrentElo?.EloAfter ?? 0m;
        var globalEloValue = $"{globalElo}";
        // Contains and IndexOf both use the default equality of MafiaPlayerInfoDto, so playerInfo
        // must be equal to the instance stored by Init. The position is 0-based and gets one
        // added: a player at index 2 is labelled "Топ 3". Comparing with true makes a null list
        // count as absent.
        if (Top5ByGlobalElo?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByGlobalElo.IndexOf(playerInfo) + 1} состава по глобальному Ело", globalEloValue));
        decimal lastYearElo = playerStatistics.LastYearCurrentAndMaxElo?.CurrentElo?.EloAfter ?? 0m;
        var lastYearEloValue = $"{lastYearElo}";
        // The substring "Ело за 12 месяцев" in this label is what IsAllTimeMetric looks for, so
        // editing the label changes how the entry is filtered.
        if (Top5ByLastYearElo?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByLastYearElo.IndexOf(playerInfo) + 1} состава по Ело за 12 месяцев", lastYearEloValue));
        double citizenWinRate = playerStatistics.CitizenRoleStatistics.WinRate;
        // F2 rounds to two decimals, and the percent sign is plain text, so the value is not
        // scaled. A stored 57.5 shows as "57.50%", and 57.456 shows as "57.46%".
        var citizenWinRateValue = $"{citizenWinRate:F2}%";
        if (Top5ByWinrateCitizen?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByWinrateCitizen.IndexOf(playerInfo) + 1} состава по винрейту мирным", citizenWinRateValue));
        double sheriffWinRate = playerStatistics.SheriffRoleStatistics.WinRate;
        var sheriffWinRateValue = $"{sheriffWinRate:F2}%";
        if (Top5ByWinrateSheriff?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByWinrateSheriff.IndexOf(playerInfo) + 1} состава по винрейту шерифом", sheriffWinRateValue));
        double mafiaWinRate = playerStatistics.MafiaRoleStatistics.WinRate;
        var mafiaWinRateValue = $"{mafiaWinRate:F2}%";
        if (Top5ByWinrateMafia?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByWinrateMafia.IndexOf(playerInfo) + 1} состава по винрейту мафией", mafiaWinRateValue));
        double donWinRate = playerStatistics.DonRoleStatistics.WinRate;
        var donWinRateValue = $"{donWinRate:F2}%";
        if (Top5ByWinrateDon?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByWinrateDon.IndexOf(playerInfo) + 1} состава по винрейту доном", donWinRateValue));
        // From here to the LX block, every entry follows the same pattern: the role's rate with F2
        // and a percent sign, labelled with the rank. None of these labels matches an
        // IsAllTimeMetric fragment, so all of them fall on the filtered side.
        double allGamesWithAddPointsRate = playerStatistics.AllRoleStatistics.GamesWithAddPointsRate;
        var allGamesWithAddPointsRateValue = $"{allGamesWithAddPointsRate:F2}%";
        if (Top5ByGamesWithAddPointsRate?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByGamesWithAddPointsRate.IndexOf(playerInfo) + 1} состава по проценту игр с допом", allGamesWithAddPointsRateValue));
        double citizenGamesWithAddPointsRate = playerStatistics.CitizenRoleStatistics.GamesWithAddPointsRate;
        var citizenGamesWithAddPointsRateValue = $"{citizenGamesWithAddPointsRate:F2}%";
        if (Top5ByGamesWithAddPointsRateCitizen?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByGamesWithAddPointsRateCitizen.IndexOf(playerInfo) + 1} состава по проценту игр с допом мирным", citizenGamesWithAddPointsRateValue));
        double sheriffGamesWithAddPointsRate = playerStatistics.SheriffRoleStatistics.GamesWithAddPointsRate;
        var sheriffGamesWithAddPointsRateValue = $"{sheriffGamesWithAddPointsRate:F2}%";
        if (Top5ByGamesWithAddPointsRateSheriff?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByGamesWithAddPointsRateSheriff.IndexOf(playerInfo) + 1} состава по проценту игр с допом шерифом", sheriffGamesWithAddPointsRateValue));
        double mafiaGamesWithAddPointsRate = playerStatistics.MafiaRoleStatistics.GamesWithAddPointsRate;
        var mafiaGamesWithAddPointsRateValue = $"{mafiaGamesWithAddPointsRate:F2}%";
        if (Top5ByGamesWithAddPointsRateMafia?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByGamesWithAddPointsRateMafia.IndexOf(playerInfo) + 1} состава по проценту игр с допом мафией", mafiaGamesWithAddPointsRateValue));
        double donGamesWithAddPointsRate = playerStatistics.DonRoleStatistics.GamesWithAddPointsRate;
        var donGamesWithAddPointsRateValue = $"{donGamesWithAddPointsRate:F2}%";
        if (Top5ByGamesWithAddPointsRateDon?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByGamesWithAddPointsRateDon.IndexOf(playerInfo) + 1} состава по проценту игр с допом доном", donGamesWithAddPointsRateValue)); 
        // These entries show GamesWithAddPointsWinRate, read from the same role statistics that
        // Init ranked.
        double allGamesWithAddPointsWinRate = playerStatistics.AllRoleStatistics.GamesWithAddPointsWinRate;
        var allGamesWithAddPointsWinRateValue = $"{allGamesWithAddPointsWinRate:F2}%";
        if (Top5ByGamesWithAddPointsWinRate?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByGamesWithAddPointsWinRate.IndexOf(playerInfo) + 1} состава по проценту побед с допом", allGamesWithAddPointsWinRateValue));
        double citizenGamesWithAddPointsWinRate = playerStatistics.CitizenRoleStatistics.GamesWithAddPointsWinRate;
        var citizenGamesWithAddPointsWinRateValue = $"{citizenGamesWithAddPointsWinRate:F2}%";
        if (Top5ByGamesWithAddPointsWinRateCitizen?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByGamesWithAddPointsWinRateCitizen.IndexOf(playerInfo) + 1} состава по проценту побед с допом мирным", citizenGamesWithAddPointsWinRateValue));
        double sheriffGamesWithAddPointsWinRate = playerStatistics.SheriffRoleStatistics.GamesWithAddPointsWinRate;
        var sheriffGamesWithAddPointsWinRateValue = $"{sheriffGamesWithAddPointsWinRate:F2}%";
        if (Top5ByGamesWithAddPointsWinRateSheriff?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByGamesWithAddPointsWinRateSheriff.IndexOf(playerInfo) + 1} состава по проценту побед с допом шерифом", sheriffGamesWithAddPointsWinRateValue));
        double mafiaGamesWithAddPointsWinRate = playerStatistics.MafiaRoleStatistics.GamesWithAddPointsWinRate;
        var mafiaGamesWithAddPointsWinRateValue = $"{mafiaGamesWithAddPointsWinRate:F2}%";
        if (Top5ByGamesWithAddPointsWinRateMafia?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByGamesWithAddPointsWinRateMafia.IndexOf(playerInfo) + 1} состава по проценту побед с допом мафией", mafiaGamesWithAddPointsWinRateValue));
        double donGamesWithAddPointsWinRate = playerStatistics.DonRoleStatistics.GamesWithAddPointsWinRate;
        var donGamesWithAddPointsWinRateValue = $"{donGamesWithAddPointsWinRate:F2}%";
        if (Top5ByGamesWithAddPointsWinRateDon?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByGamesWithAddPointsWinRateDon.IndexOf(playerInfo) + 1} состава по проценту побед с допом доном", donGamesWithAddPointsWinRateValue));    
        // The loss-rate entries use a different label wording from the other add-points groups,
        // but the same value format.
        double allGamesWithAddPointsLostRate = playerStatistics.AllRoleStatistics.GamesWithAddPointsLostRate;
        var allGamesWithAddPointsLostRateValue = $"{allGamesWithAddPointsLostRate:F2}%";
        if (Top5ByGamesWithAddPointsLostRate?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByGamesWithAddPointsLostRate.IndexOf(playerInfo) + 1} состава по допам при поражении", allGamesWithAddPointsLostRateValue));
        double citizenGamesWithAddPointsLostRate = playerStatistics.CitizenRoleStatistics.GamesWithAddPointsLostRate;
        var citizenGamesWithAddPointsLostRateValue = $"{citizenGamesWithAddPointsLostRate:F2}%";
        if (Top5ByGamesWithAddPointsLostRateCitizen?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByGamesWithAddPointsLostRateCitizen.IndexOf(playerInfo) + 1} состава по допам при поражении мирным", citizenGamesWithAddPointsLostRateValue));
        double sheriffGamesWithAddPointsLostRate = playerStatistics.SheriffRoleStatistics.GamesWithAddPointsLostRate;
        var sheriffGamesWithAddPointsLostRateValue = $"{sheriffGamesWithAddPointsLostRate:F2}%";
        if (Top5ByGamesWithAddPointsLostRateSheriff?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByGamesWithAddPointsLostRateSheriff.IndexOf(playerInfo) + 1} состава по допам при поражении шерифом", sheriffGamesWithAddPointsLostRateValue));
        double mafiaGamesWithAddPointsLostRate = playerStatistics.MafiaRoleStatistics.GamesWithAddPointsLostRate;
        var mafiaGamesWithAddPointsLostRateValue = $"{mafiaGamesWithAddPointsLostRate:F2}%";
        if (Top5ByGamesWithAddPointsLostRateMafia?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByGamesWithAddPointsLostRateMafia.IndexOf(playerInfo) + 1} состава по допам при поражении мафией", mafiaGamesWithAddPointsLostRateValue));
        double donGamesWithAddPointsLostRate = playerStatistics.DonRoleStatistics.GamesWithAddPointsLostRate;
        var donGamesWithAddPointsLostRateValue = $"{donGamesWithAddPointsLostRate:F2}%";
        if (Top5ByGamesWithAddPointsLostRateDon?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByGamesWithAddPointsLostRateDon.IndexOf(playerInfo) + 1} состава по допам при поражении доном", donGamesWithAddPointsLostRateValue));  
        // The high-add-points entries show GamesWithHighAddPointsRate for each role in the same F2
        // percent form.
        double allGamesWithHighAddPointsRate = playerStatistics.AllRoleStatistics.GamesWithHighAddPointsRate;
        var allGamesWithHighAddPointsRateValue = $"{allGamesWithHighAddPointsRate:F2}%";
        if (Top5ByGamesWithHighAddPointsRate?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByGamesWithHighAddPointsRate.IndexOf(playerInfo) + 1} состава по проценту игр с высокими допом", allGamesWithHighAddPointsRateValue));
        double citizenGamesWithHighAddPointsRate = playerStatistics.CitizenRoleStatistics.GamesWithHighAddPointsRate;
        var citizenGamesWithHighAddPointsRateValue = $"{citizenGamesWithHighAddPointsRate:F2}%";
        if (Top5ByGamesWithHighAddPointsRateCitizen?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByGamesWithHighAddPointsRateCitizen.IndexOf(playerInfo) + 1} состава по проценту игр с высокими допом мирным", citizenGamesWithHighAddPointsRateValue));
        double sheriffGamesWithHighAddPointsRate = playerStatistics.SheriffRoleStatistics.GamesWithHighAddPointsRate;
        var sheriffGamesWithHighAddPointsRateValue = $"{sheriffGamesWithHighAddPointsRate:F2}%";
        if (Top5ByGamesWithHighAddPointsRateSheriff?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByGamesWithHighAddPointsRateSheriff.IndexOf(playerInfo) + 1} состава по проценту игр с высокими допом шерифом", sheriffGamesWithHighAddPointsRateValue));
        double mafiaGamesWithHighAddPointsRate = playerStatistics.MafiaRoleStatistics.GamesWithHighAddPointsRate;
        var mafiaGamesWithHighAddPointsRateValue = $"{mafiaGamesWithHighAddPointsRate:F2}%";
        if (Top5ByGamesWithHighAddPointsRateMafia?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByGamesWithHighAddPointsRateMafia.IndexOf(playerInfo) + 1} состава по проценту игр с высокими допом мафией", mafiaGamesWithHighAddPointsRateValue));
        double donGamesWithHighAddPointsRate = playerStatistics.DonRoleStatistics.GamesWithHighAddPointsRate;
        var donGamesWithHighAddPointsRateValue = $"{donGamesWithHighAddPointsRate:F2}%";
        if (Top5ByGamesWithHighAddPointsRateDon?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByGamesWithHighAddPointsRateDon.IndexOf(playerInfo) + 1} состава по проценту игр с высокими допом доном", donGamesWithHighAddPointsRateValue));
        double allLxRate = playerStatistics.AllRoleStatistics.LxRate;
        // LX values use the custom format 0.00 inside a sentence instead of a percent. Example:
        // 1.234 shows as 1.23 inside the text.
        var allLxRateValue = $"В среднем {allLxRate:0.00} чёрных в лх";
        if (Top5ByAverageLx?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByAverageLx.IndexOf(playerInfo) + 1} состава по среднему ЛХ", allLxRateValue));
        double citizenLxRate = playerStatistics.CitizenRoleStatistics.LxRate;
        var citizenLxRateValue = $"В среднем {citizenLxRate:0.00} чёрных в лх";
        if (Top5ByAverageLxCitizen?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByAverageLxCitizen.IndexOf(playerInfo) + 1} состава по среднему ЛХ мирным", citizenLxRateValue));
        double sheriffLxRate = playerStatistics.SheriffRoleStatistics.LxRate;
        var sheriffLxRateValue = $"В среднем {sheriffLxRate:0.00} чёрных в лх";
        if (Top5ByAverageLxSheriff?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByAverageLxSheriff.IndexOf(playerInfo) + 1} состава по среднему ЛХ шерифом", sheriffLxRateValue));
        // First-blood entries go back to the F2 percent form, for the all, citizen and sheriff
        // rankings.
        double allFirstBloodRate = playerStatistics.AllRoleStatistics.FirstBloodRate;
        var allFirstBloodRateValue =  $"{allFirstBloodRate:F2}%";
        if (Top5ByFirstBloodRate?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByFirstBloodRate.IndexOf(playerInfo) + 1} состава по проценту ПУ", allFirstBloodRateValue));
        double citizenFirstBloodRate = playerStatistics.CitizenRoleStatistics.FirstBloodRate;
        var citizenFirstBloodRateValue =  $"{citizenFirstBloodRate:F2}%";
        if (Top5ByFirstBloodRateCitizen?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByFirstBloodRateCitizen.IndexOf(playerInfo) + 1} состава по проценту ПУ мирным", citizenFirstBloodRateValue));
        double sheriffFirstBloodRate = playerStatistics.SheriffRoleStatistics.FirstBloodRate;
        var sheriffFirstBloodRateValue =  $"{sheriffFirstBloodRate:F2}%";
        if (Top5ByFirstBloodRateSheriff?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByFirstBloodRateSheriff.IndexOf(playerInfo) + 1} состава по проценту ПУ шерифом", sheriffFirstBloodRateValue));
        double allGamesWithNegativePointsRate = playerStatistics.AllRoleStatistics.GamesWithNegativePointsRate;
        var allGamesWithNegativePointsRateValue = $"{allGamesWithNegativePointsRate:F2}%";
        // The label states a low rate because this list was sorted ascending in Init. The value
        // shown is still the raw rate.
        if (Top5ByGamesWithNegativePointsRate?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByGamesWithNegativePointsRate.IndexOf(playerInfo) + 1} состава по низкому проценту игр с минусом", allGamesWithNegativePointsRateValue));
        double citizenGamesWithNegativePointsRate = playerStatistics.CitizenRoleStatistics.GamesWithNegativePointsRate;
        var citizenGamesWithNegativePointsRateValue = $"{citizenGamesWithNegativePointsRate:F2}%";
        if (Top5ByGamesWithNegativePointsRateCitizen?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByGamesWithNegativePointsRateCitizen.IndexOf(playerInfo) + 1} состава по низкому проценту игр с минусом мирным", citizenGamesWithNegativePointsRateValue));
        double sheriffGamesWithNegativePointsRate = playerStatistics.SheriffRoleStatistics.GamesWithNegativePointsRate;
        var sheriffGamesWithNegativePointsRateValue = $"{sheriffGamesWithNegativePointsRate:F2}%";
        if (Top5ByGamesWithNegativePointsRateSheriff?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByGamesWithNegativePointsRateSheriff.IndexOf(playerInfo) + 1} состава по низкому проценту игр с минусом шерифом", sheriffGamesWithNegativePointsRateValue));
        double mafiaGamesWithNegativePointsRate = playerStatistics.MafiaRoleStatistics.GamesWithNegativePointsRate;
        var mafiaGamesWithNegativePointsRateValue = $"{mafiaGamesWithNegativePointsRate:F2}%";
        if (Top5ByGamesWithNegativePointsRateMafia?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByGamesWithNegativePointsRateMafia.IndexOf(playerInfo) + 1} состава по низкому проценту игр с минусом мафией", mafiaGamesWithNegativePointsRateValue));
        double donGamesWithNegativePointsRate = playerStatistics.DonRoleStatistics.GamesWithNegativePointsRate;
        var donGamesWithNegativePointsRateValue = $"{donGamesWithNegativePointsRate:F2}%";
        if (Top5ByGamesWithNegativePointsRateDon?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByGamesWithNegativePointsRateDon.IndexOf(playerInfo) + 1} состава по низкому проценту игр с минусом доном", donGamesWithNegativePointsRateValue));
        int allGamesCount = playerStatistics.AllRoleStatistics.GamesCount;
        // The games count is shown as a plain integer with no formatting.
        var allGamesCountValue = $"{allGamesCount}";
        if (Top5ByNumberOfGames?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByNumberOfGames.IndexOf(playerInfo) + 1} состава по количеству сыгранных игр", allGamesCountValue));
        double allSheriffKillRate = playerStatistics.AllRoleStatistics.SheriffKillRate;
        var allSheriffKillRateValue = $"{allSheriffKillRate:F2}%";
        // The Black ranking's value comes from the all-role SheriffKillRate, matching what Init
        // sorted on.
        if (Top5ByGamesWithSheriffKilledRateBlack?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByGamesWithSheriffKilledRateBlack.IndexOf(playerInfo) + 1} состава по проценту убийств шерифа в первую ночь", allSheriffKillRateValue));
        double mafiaSheriffKillRate = playerStatistics.MafiaRoleStatistics.SheriffKillRate;
        var mafiaSheriffKillRateValue = $"{mafiaSheriffKillRate:F2}%";
        if (Top5ByGamesWithSheriffKilledRateMafia?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByGamesWithSheriffKilledRateMafia.IndexOf(playerInfo) + 1} состава по проценту убийств шерифа в первую ночь мафией", mafiaSheriffKillRateValue));
        double donSheriffKillRate = playerStatistics.DonRoleStatistics.SheriffKillRate;
        var donSheriffKillRateValue = $"{donSheriffKillRate:F2}%";
        if (Top5ByGamesWithSheriffKilledRateDon?.Contains(playerInfo) == true) metrics.Add(($"Топ {Top5ByGamesWithSheriffKilledRateDon.IndexOf(playerInfo) + 1} состава по проценту убийств шерифа в первую ночь доном", donSheriffKillRateValue));
        // The achievement entries go through a helper. Each name passed here must contain the
        // exact fragment listed in IsAllTimeMetric, or the entry moves to the filtered side.
        TryAddAchievementMetric(metrics, Top5ByMvpCount, playerInfo, playerStatistics.MvpCount, "числу MVP");
        TryAddAchievementMetric(metrics, Top5ByBestCitizenCount, playerInfo, playerStatistics.BestCitizenCount, "числу титулов лучший мирный");
        TryAddAchievementMetric(metrics, Top5ByBestMafiaCount, playerInfo, playerStatistics.BestMafiaCount, "числу титулов лучший чёрный");
        TryAddAchievementMetric(metrics, Top5ByBestSheriffCount, playerInfo, playerStatistics.BestSheriffCount, "числу титулов лучший шериф");
        TryAddAchievementMetric(metrics, Top5ByBestDonCount, playerInfo, playerStatistics.BestDonCount, "числу титулов лучший дон");
        TryAddAchievementMetric(metrics, Top5ByFirstPlaceCount, playerInfo, playerStatistics.FirstPlaceCount, "числу первых мест");
        TryAddAchievementMetric(metrics, Top5BySecondPlaceCount, playerInfo, playerStatistics.SecondPlaceCount, "числу вторых мест");
        TryAddAchievementMetric(metrics, Top5ByThirdPlaceCount, playerInfo, playerStatistics.ThirdPlaceCount, "числу третьих мест");
        TryAddAchievementMetric(metrics, Top5ByTop10Count, playerInfo, playerStatistics.Top10Count, "числу попаданий в ТОП 10");
        // ToList returns a fresh copy. The unnamed tuple list converts to the named return type
        // because tuple element names exist only at compile time.
        return metrics.ToList();
    }

    /// <summary>
    /// Returns only the Elo and achievement entries. It rebuilds the full list through
    /// GetTop5Metrics and then keeps the labels that IsAllTimeMetric accepts.
    /// </summary>
    public List<(string Metric, string Value)> GetAllTimeTop5Metrics(IndividualPlayerStatisticsDto playerStatistics,
        MafiaPlayerInfoDto playerInfo)
        => GetTop5Metrics(playerStatistics, playerInfo)
            .Where(v => IsAllTimeMetric(v.Metric))
            .ToList();

    /// <summary>
    /// Returns the complement of GetAllTimeTop5Metrics, so together the two split every entry
    /// exactly once. Each call recomputes the whole list.
    /// </summary>
    public List<(string Metric, string Value)> GetFilteredTop5Metrics(IndividualPlayerStatisticsDto playerStatistics,
        MafiaPlayerInfoDto playerInfo)
        => GetTop5Metrics(playerStatistics, playerInfo)
            .Where(v => !IsAllTimeMetric(v.Metric))
            .ToList();

    /// <summary>
    /// The selector runs in both the filter and the sort. Counts of zero, or any count not above
    /// zero, are excluded. Ties go to the player with more TotalTournamentsCount. Example: counts
    /// 3, 3 and 1 with tournaments 10, 12 and 5 give the order (3,12), (3,10), (1,5).
    /// </summary>
    private static List<MafiaPlayerInfoDto> CreateTop5ByAchievementCount(List<IndividualPlayerStatisticsDto> statistics,
        Func<IndividualPlayerStatisticsDto, int> selector)
        => statistics
            .Where(v => selector(v) > 0)
            .OrderByDescending(selector)
            .ThenByDescending(v => v.TotalTournamentsCount)
            .Take(5)
            .Select(v => v.PlayerInfo)
            .ToList();

    /// <summary>
    /// Uses string.Contains, an ordinal, case-sensitive substring test. Any label containing one of
    /// these fragments counts as all-time. A new all-time metric needs its fragment added here. A
    /// label renamed without a matching edit here moves to the filtered list.
    /// </summary>
    private static bool IsAllTimeMetric(string metric)
        => metric.Contains("глобальному Ело") ||
           metric.Contains("Ело за 12 месяцев") ||
           metric.Contains("числу MVP") ||
           metric.Contains("числу титулов лучший мирный") ||
           metric.Contains("числу титулов лучший чёрный") ||
           metric.Contains("числу титулов лучший шериф") ||
           metric.Contains("числу титулов лучший дон") ||
           metric.Contains("числу первых мест") ||
           metric.Contains("числу вторых мест") ||
           metric.Contains("числу третьих мест") ||
           metric.Contains("числу попаданий в ТОП 10");

    /// <summary>
    /// Adds one achievement entry only if the player is in topList. The label follows the same "Топ
    /// N состава по" pattern as the inline entries.
    /// </summary>
    private static void TryAddAchievementMetric(List<(string Metric, string Value)> metrics,
        List<MafiaPlayerInfoDto>? topList, MafiaPlayerInfoDto playerInfo, int value, string metricName)
    {
        // Comparing with true in a not-equal check catches both a null list and a player who is
        // not in the list, so either case adds nothing.
        if (topList?.Contains(playerInfo) != true)
            return;

        // The rank is the 1-based index in topList. The value is the count passed by the caller,
        // formatted as a plain integer, not a figure read back from the list.
        metrics.Add(($"Топ {topList.IndexOf(playerInfo) + 1} состава по {metricName}", value.ToString()));
    }
}

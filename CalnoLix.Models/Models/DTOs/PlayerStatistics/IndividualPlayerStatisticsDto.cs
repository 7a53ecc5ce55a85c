using System.Globalization;
using CalnoLix.DAL.DboModels.DboCustomResults;

namespace CalnoLix.Models.DTOs.PlayerStatistics;

/// <summary>
/// A player's statistics over a period: Elo, tournaments and places, titles, per-role statistics,
/// best partners and best games. Rates and AverageRelativePlace are percentages.
/// </summary>
public class IndividualPlayerStatisticsDto
{
    public MafiaPlayerInfoDto PlayerInfo { get; set; } = new();

    public CurrentAndMaxEloDto? GlobalCurrentAndMaxElo { get; set; }

    /// <summary>
    /// Elo counted over the last twelve months only.
    /// </summary>
    public CurrentAndMaxEloDto? LastYearCurrentAndMaxElo { get; set; }

    public DateTime? FirstGameDate { get; set; }

    public List<PlayerTournamentStatisticsDto> TournamentsStatistics { get; set; } = new();
    public int TotalTournamentsCount { get; set; }

    /// <summary>
    /// Average of place / participants over the tournaments, in percent (lower is better).
    /// </summary>
    public double AverageRelativePlace { get; set; }

    public int FirstPlaceCount { get; set; }
    public int SecondPlaceCount { get; set; }
    public int ThirdPlaceCount { get; set; }
    public int Top10Count { get; set; }
    public double Top1Rate { get; set; }
    public double Top3Rate { get; set; }
    public double Top10Rate { get; set; }

    public int MvpCount { get; set; }
    public int BestCitizenCount { get; set; }
    public int BestSheriffCount { get; set; }
    public int BestMafiaCount { get; set; }
    public int BestDonCount { get; set; }

    public IndividualPlayerRoleStatisticsDto AllRoleStatistics { get; set; } = new();

    /// <summary>
    /// Citizen and sheriff games together.
    /// </summary>
    public IndividualPlayerRoleStatisticsDto RedRoleStatistics { get; set; } = new();
    public IndividualPlayerRoleStatisticsDto? CitizenRoleStatistics { get; set; }
    public IndividualPlayerRoleStatisticsDto? SheriffRoleStatistics { get; set; }
    public IndividualPlayerRoleStatisticsDto? MafiaRoleStatistics { get; set; }
    public IndividualPlayerRoleStatisticsDto? DonRoleStatistics { get; set; }

    public PlayersPairCustomResultDto? BestPartnerRed { get; set; }
    public PlayersPairCustomResultDto? BestPartnerBlack { get; set; }

    public MafiaGameDto? BestGameRed { get; set; }
    public MafiaGameDto? BestGameBlack { get; set; }
    public MafiaGameDto? BestGameCitizen { get; set; }
    public MafiaGameDto? BestGameSheriff { get; set; }
    public MafiaGameDto? BestGameMafia { get; set; }
    public MafiaGameDto? BestGameDon { get; set; }

    /// <summary>
    /// Counted tournaments per organization, e.g. "iMafia: 5, FIIM: 2" (most first).
    /// </summary>
    public string TournamentsByOrganization =>
        string.Join(", ", CountedTournaments()
            .GroupBy(t => t.Organization)
            .OrderByDescending(g => g.Count())
            .Select(g => $"{g.Key}: {g.Count()}"));

    /// <summary>
    /// Average relative place per organization, e.g. "iMafia: 35.20%, FIIM: 41.00%"; tournaments
    /// without a place or a participant count are left out.
    /// </summary>
    public string AverageRelativePlaceByOrganization =>
        string.Join(", ", CountedTournaments()
            .Where(t => t.Place > 0 && t.PlayersCount > 0)
            .GroupBy(t => t.Organization)
            .OrderByDescending(g => g.Count())
            .Select(g => string.Create(CultureInfo.InvariantCulture,
                $"{g.Key}: {g.Average(t => 100d * t.Place / t.PlayersCount):F2}%")));

    /// <summary>
    /// The three best placed tournaments: lowest place first, then the larger tournament, then the
    /// more recent one.
    /// </summary>
    public List<(string tournamentName, int place)> GetTop3Tournaments()
    {
        return CountedTournaments()
            .Where(t => t.Place > 0)
            .OrderBy(t => t.Place)
            .ThenByDescending(t => t.PlayersCount)
            .ThenByDescending(t => t.TournamentDate)
            .Take(3)
            .Select(t => (t.TournamentName, t.Place))
            .ToList();
    }

    private IEnumerable<PlayerTournamentStatisticsDto> CountedTournaments() =>
        TournamentsStatistics?.Where(t => t.Ignore != true) ?? [];
}

namespace CalnoLix.Models.DTOs.Base;

/// <summary>
/// An organisation's games counted by city and by country.
/// </summary>
public class MafiaOrgStatisticsDto
{
    public List<DataByCityDto<int>> GamesByCities { get; set; } = new();

    public List<DataByCountryDto> GamesByCountries { get; set; } = new();

    public int TournamentsCount { get; set; }

    public int GamesCount { get; set; }

    public int UniquePlayersCount { get; set; }

    /// <summary>Games per month of the period ("yyyy-MM" → games).</summary>
    public List<TwoValuesDto<string, int>> GamesByMonths { get; set; } = new();

    /// <summary>Tournaments per month of the period ("yyyy-MM" → tournaments).</summary>
    public List<TwoValuesDto<string, int>> TournamentsByMonths { get; set; } = new();

    /// <summary>How the organisations' community is doing (unique players, tournaments, retention), counted up to the period's end.</summary>
    public CalnoLix.Models.QueryResults.GetMafiaHealthQueryResult? Health { get; set; }
}

namespace CalnoLix.Models.DTOs.User;

/// <summary>
/// A favourite player's card: current total and season Elo with their positions, the changes over
/// the last week and month (with the tournaments behind them) and the best recent games.
/// </summary>
public class FavouritePlayerStatisticsDto
{
    public MafiaPlayerInfoDto Player { get; set; } = new();

    public decimal? CurrentEloTotal { get; set; }

    public int? CurrentEloTotalPosition { get; set; }

    public decimal? CurrentEloSeason { get; set; }

    public int? CurrentEloSeasonPosition { get; set; }

    public decimal? EloTotalLastWeekChange { get; set; }

    public int? EloTotalPositionLastWeekChange { get; set; }

    public List<FavouritePlayerTournamentResultDto> EloTotalLastWeekChangeTournaments { get; set; } = new();

    public decimal? EloTotalLastMonthChange { get; set; }

    public int? EloTotalPositionLastMonthChange { get; set; }

    public List<FavouritePlayerTournamentResultDto> EloTotalLastMonthChangeTournaments { get; set; } = new();

    public decimal? EloSeasonLastWeekChange { get; set; }

    public int? EloSeasonPositionLastWeekChange { get; set; }

    public List<FavouritePlayerTournamentResultDto> EloSeasonLastWeekChangeTournaments { get; set; } = new();

    public decimal? EloSeasonLastMonthChange { get; set; }

    public int? EloSeasonPositionLastMonthChange { get; set; }

    public List<FavouritePlayerTournamentResultDto> EloSeasonLastMonthChangeTournaments { get; set; } = new();

    public MafiaGameDto? BestGameRedTwoWeeks { get; set; }

    public MafiaGameDto? BestGameBlackTwoWeeks { get; set; }

    public MafiaGameDto? BestGameRedLastMonth { get; set; }

    public MafiaGameDto? BestGameBlackLastMonth { get; set; }
}

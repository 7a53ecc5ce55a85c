namespace CalnoLix.Models;

/// <summary>A figure shown as a column of a custom TOP rating.</summary>
public enum CustomTopRatingMetric
{
    MmrGained,
    MmrPerGame,
    WinRate,
    Wins,
    AverageAddPoints,
    AddPointsSum,
    TournamentPoints,
    FirstPlaces,
    TournamentsCount,
    CardResults,
    GamesCount
}

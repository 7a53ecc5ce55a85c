namespace CalnoLix.Models;

/// <summary>What a custom TOP rating ranks by; see CustomTopRatingCatalog for each template's settings.</summary>
public enum CustomTopRatingTemplate
{
    HostMmrGained,
    HostMmrPerGame,
    RedWinRate,
    RedAverageAddPoints,
    BlackWinRate,
    BlackAverageAddPoints,
    TournamentBestResults,
    TournamentFirstPlaces,
    TournamentCardResults,
    WinRate,
    AverageAddPoints,
    GamesPlayed
}

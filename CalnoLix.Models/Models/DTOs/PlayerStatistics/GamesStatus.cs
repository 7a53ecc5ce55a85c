namespace CalnoLix.Models.DTOs.PlayerStatistics;

/// <summary>
/// Outcome of a game for the player; sent as its number in addresses and filters.
/// </summary>
public enum GamesStatus
{
    Won,
    Lost,
    Русская = Won,
    Американская = Lost
}

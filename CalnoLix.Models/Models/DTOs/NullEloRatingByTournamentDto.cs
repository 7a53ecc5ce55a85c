namespace CalnoLix.Models.DTOs;

/// <summary>
/// Stands for "no rating yet"; pages show a dash instead of its numbers.
/// </summary>
public sealed class NullEloRatingByTournamentDto : EloRatingByTournamentDto
{
    public static NullEloRatingByTournamentDto Instance { get; } = new();

    private NullEloRatingByTournamentDto()
    {
        PlayerInfo = MafiaPlayerInfoDto.NullPlayerDto;
        Tournament = NullTournamentDto.Instance;
    }
}

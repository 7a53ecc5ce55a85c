namespace CalnoLix.Models.DTOs;

/// <summary>
/// Placeholder tournament for rating rows rebuilt without their tournament (e.g. from a cache).
/// </summary>
public sealed class NullTournamentDto : MafiaTournamentDto
{
    public static NullTournamentDto Instance { get; } = new();

    private NullTournamentDto()
    {
        Name = string.Empty;
    }
}

namespace CalnoLix.Models.Commands;

/// <summary>
/// Excuses a player's place at a tournament, with the reason and a supporting file.
/// </summary>
public class CreateIgnoreTournamentPlaceCommand : ICommand
{
    public int TournamentId { get; set; }

    public int PlayerInfoId { get; set; }

    public string Reason { get; set; } = string.Empty;

    public byte[] FileContent { get; set; } = [];

    public string FileName { get; set; } = string.Empty;

    public DateTime DateCreated { get; set; }

    public string Author { get; set; } = string.Empty;
}

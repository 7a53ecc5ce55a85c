namespace CalnoLix.Models.Commands;

/// <summary>Registers the user in a league and creates (or renames) the user's team; answers the team id.</summary>
public class FantasyRegisterUserAndTeamCommand : ICommand
{
    public int FantasyLeagueId { get; set; }

    public string UserEmail { get; set; } = string.Empty;

    public string UserName { get; set; } = string.Empty;

    public string TeamName { get; set; } = string.Empty;
}

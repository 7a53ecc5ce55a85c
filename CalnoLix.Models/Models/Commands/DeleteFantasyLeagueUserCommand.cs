namespace CalnoLix.Models.Commands;

/// <summary>Removes a league user (by its id) together with the user's team.</summary>
public class DeleteFantasyLeagueUserCommand : ICommand
{
    public int Id { get; set; }
}

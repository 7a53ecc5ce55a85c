namespace CalnoLix.Models.Commands;

/// <summary>Creates a quiz league (Id null) or updates one; answers the league id.</summary>
public class UpsertQuizLeagueCommand : ICommand
{
    public int? Id { get; set; }

    public string Name { get; set; } = string.Empty;

    public string? Description { get; set; }

    public string? CurrentUserEmail { get; set; }

    public bool IsAdmin { get; set; }
}

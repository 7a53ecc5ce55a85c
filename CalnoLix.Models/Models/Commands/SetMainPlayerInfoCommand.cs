namespace CalnoLix.Models.Commands;

/// <summary>
/// Makes one of a player's accounts the main one.
/// </summary>
public class SetMainPlayerInfoCommand : ICommand
{
    public int PlayerInfoId { get; set; }

    public string CurrentUserEmail { get; set; } = string.Empty;
}

namespace CalnoLix.Models.Commands;

/// <summary>
/// Asks the server to render the share image of a shared result (kind + session).
/// </summary>
public class GenerateShareImageCommand : ICommand
{
    public string Kind { get; set; } = string.Empty;

    public int SessionId { get; set; }
}

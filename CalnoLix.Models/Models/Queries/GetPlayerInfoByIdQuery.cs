namespace CalnoLix.Models.Queries;

/// <summary>
/// The main account of a player.
/// </summary>
public class GetPlayerInfoByIdQuery : IQuery
{
    public int? PlayerId { get; set; }
}

namespace CalnoLix.Models.Queries.Players;

/// <summary>
/// The players the user with Email has marked as favourites.
/// </summary>
public class SelectFavoritePlayersQuery : IQuery
{
    public string Email { get; set; } = string.Empty;
}

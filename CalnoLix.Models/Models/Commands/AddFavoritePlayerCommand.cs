namespace CalnoLix.Models.Commands;

/// <summary>
/// Toggles a player in the user's favourites: adds one that is not there, removes one that is.
/// </summary>
public class AddFavoritePlayerCommand : ICommand
{
    public int FavouritePlayerId { get; set; }

    public string Email { get; set; } = string.Empty;
}

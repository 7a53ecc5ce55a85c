namespace CalnoLix.Models.DTOs.User;

/// <summary>
/// How many records one storage (e.g. "dyn.MafiaPlayerFavourites") holds for an account.
/// </summary>
public class AccountDataItemDto
{
    public string Storage { get; set; } = string.Empty;

    public int Count { get; set; }
}

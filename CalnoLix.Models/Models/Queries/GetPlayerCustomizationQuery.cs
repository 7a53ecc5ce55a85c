namespace CalnoLix.Models.Queries;

/// <summary>
/// Premium customizations (avatar border, backgrounds, social links): either those of the given
/// players or the one of the user with CurrentUserEmail.
/// </summary>
public class GetPlayerCustomizationQuery : IQuery
{
    public int[]? PlayerIds { get; set; }
    public string? CurrentUserEmail { get; set; }
}

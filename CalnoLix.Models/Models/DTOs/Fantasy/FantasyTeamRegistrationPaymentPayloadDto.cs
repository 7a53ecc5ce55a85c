namespace CalnoLix.Models.DTOs.Fantasy;

/// <summary>
/// What a paid fantasy team registration is for; sent as the payment's payload JSON.
/// </summary>
public class FantasyTeamRegistrationPaymentPayloadDto
{
    public int FantasyLeagueId { get; set; }

    public string TeamName { get; set; } = string.Empty;

    public string UserName { get; set; } = string.Empty;
}

namespace CalnoLix.Models.DTOs.Fantasy;

public class ManualFantasyTeamRegistrationPaymentFlow
{
}

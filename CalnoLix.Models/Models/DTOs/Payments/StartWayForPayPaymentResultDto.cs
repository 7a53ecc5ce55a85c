namespace CalnoLix.Models.DTOs.Payments;

public class StartWayForPayPaymentResultDto
{
}

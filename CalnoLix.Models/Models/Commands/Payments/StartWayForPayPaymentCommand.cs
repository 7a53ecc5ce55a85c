namespace CalnoLix.Models.Commands.Payments;

public class StartWayForPayPaymentCommand : ICommand
{
}

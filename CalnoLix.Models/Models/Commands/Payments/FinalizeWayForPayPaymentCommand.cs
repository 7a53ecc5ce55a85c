namespace CalnoLix.Models.Commands.Payments;

public class FinalizeWayForPayPaymentCommand : ICommand
{
}

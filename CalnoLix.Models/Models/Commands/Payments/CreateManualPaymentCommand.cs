namespace CalnoLix.Models.Commands.Payments;

public class CreateManualPaymentCommand : ICommand
{
}

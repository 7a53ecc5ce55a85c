namespace CalnoLix.Models.Commands.Payments;

public class StartStripePaymentCommand : ICommand
{
}

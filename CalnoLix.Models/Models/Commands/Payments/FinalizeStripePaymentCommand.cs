namespace CalnoLix.Models.Commands.Payments;

public class FinalizeStripePaymentCommand : ICommand
{
}

using CalnoLix.Models.Commands.Payments;
using FluentValidation;

namespace CalnoLix.Models.Validators;

/// <summary>
/// Kind, e-mail and both return URLs are required. The payment dialog may leave the payload, price
/// and currency to the server, but a price that is given must be positive.
/// </summary>
public class StartStripePaymentCommandValidator : AbstractValidator<StartStripePaymentCommand>
{
    public StartStripePaymentCommandValidator()
    {
        RuleFor(c => c.Kind).NotEmpty();
        RuleFor(c => c.UserEmail).NotEmpty();
        RuleFor(c => c.AmountCents).GreaterThan(0).When(c => c.AmountCents.HasValue);
        RuleFor(c => c.SuccessUrl).NotEmpty();
        RuleFor(c => c.CancelUrl).NotEmpty();
    }
}

/*
 * Requires a checkout session id and a user e-mail; FluentValidation's NotEmpty rejects null,
 * empty and whitespace-only strings.
 */
using CalnoLix.Models.Commands.Payments;
using FluentValidation;

namespace CalnoLix.Models.Validators;

public class FinalizeStripePaymentCommandValidator : AbstractValidator<FinalizeStripePaymentCommand>
{
    public FinalizeStripePaymentCommandValidator()
    {
        RuleFor(c => c.StripeCheckoutSessionId).NotEmpty();
        RuleFor(c => c.UserEmail).NotEmpty();
    }
}

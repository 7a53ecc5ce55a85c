/*
 * Requires kind, e-mail, payload JSON and both return URLs; unlike the Stripe start validator,
 * this one makes the payload mandatory and checks no price.
 */
using CalnoLix.Models.Commands.Payments;
using FluentValidation;

namespace CalnoLix.Models.Validators;

public class StartWayForPayPaymentCommandValidator : AbstractValidator<StartWayForPayPaymentCommand>
{
    public StartWayForPayPaymentCommandValidator()
    {
        RuleFor(c => c.Kind).NotEmpty();
        RuleFor(c => c.UserEmail).NotEmpty();
        RuleFor(c => c.PayloadJson).NotEmpty();
        RuleFor(c => c.SuccessUrl).NotEmpty();
        RuleFor(c => c.CancelUrl).NotEmpty();
    }
}

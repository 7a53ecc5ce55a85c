/*
 * Requires an order reference and a user e-mail, each of which must be non-null and not empty or
 * whitespace.
 */
using CalnoLix.Models.Commands.Payments;
using FluentValidation;

namespace CalnoLix.Models.Validators;

public class FinalizeWayForPayPaymentCommandValidator : AbstractValidator<FinalizeWayForPayPaymentCommand>
{
    public FinalizeWayForPayPaymentCommandValidator()
    {
        RuleFor(c => c.OrderReference).NotEmpty();
        RuleFor(c => c.UserEmail).NotEmpty();
    }
}

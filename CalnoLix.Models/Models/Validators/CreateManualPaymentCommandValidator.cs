/*
 * Rejects a manual payment command with a blank kind, e-mail or payload, an undefined payment
 * type, or an amount of zero or less.
 */
using CalnoLix.Models.Commands.Payments;
using FluentValidation;

namespace CalnoLix.Models.Validators;

public class CreateManualPaymentCommandValidator : AbstractValidator<CreateManualPaymentCommand>
{
    public CreateManualPaymentCommandValidator()
    {
        RuleFor(c => c.Kind).NotEmpty();
        RuleFor(c => c.UserEmail).NotEmpty();
        RuleFor(c => c.PayloadJson).NotEmpty();
        RuleFor(c => c.PaymentType).IsInEnum();
        RuleFor(c => c.Amount).GreaterThan(0);
    }
}

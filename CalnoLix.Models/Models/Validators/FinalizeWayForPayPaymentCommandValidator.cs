using CalnoLix.Models.Commands.Payments;
using FluentValidation;

namespace CalnoLix.Models.Validators;

public class FinalizeWayForPayPaymentCommandValidator : AbstractValidator<FinalizeWayForPayPaymentCommand>
{
}

/*
 * Checks a command with its validator, when one was given, before running the wrapped handler. If
 * validation fails, the error messages are joined with commas into one error snackbar, and default
 * is returned without calling the handler.
 */
using FluentValidation;
using CalnoLix.Models.Commands;
using CalnoLix.WebUI.Services.Interfaces;
using MudBlazor;
using Severity = MudBlazor.Severity;

namespace CalnoLix.WebUI.Services.Decorators;

public class ValidationBrowserCommandHandler<TCommand, TResponse> : IBrowserCommandHandler<TCommand, TResponse>
    where TCommand : ICommand
{
    private readonly IBrowserCommandHandler<TCommand, TResponse> handler;
    private readonly IValidator<TCommand>? validator;
    private readonly ISnackbar? snackbar;

    public ValidationBrowserCommandHandler(IBrowserCommandHandler<TCommand, TResponse> handler, IValidator<TCommand>? validator = null, ISnackbar? snackbar = null)
    {
        this.handler = handler;
        this.validator = validator;
        // The snackbar parameter is optional in the signature, but null throws here, so a snackbar
        // must always be supplied.
        this.snackbar = snackbar ?? throw new ArgumentNullException(nameof(snackbar));
    }

    public async Task<TResponse> Handle(TCommand command)
    {
        if (validator is not null)
        {
            var validationResult = await validator.ValidateAsync(command);

            if (!validationResult.IsValid)
            {
                this.snackbar.Add(string.Join(", ", validationResult.Errors.Select(e => e.ErrorMessage)), Severity.Error);
                // Callers get default, which is null for reference types, and must treat it as a
                // rejected command.
                return default;
            }
        }

        // Reached when there is no validator or when validation passed.
        return await handler.Handle(command);
    }
}

/*
 * Runs the query's validator, when one was given, before calling the wrapped handler. An invalid
 * query throws a FluentValidation ValidationException that carries all the errors, and the handler
 * is not called.
 */
using FluentValidation;
using CalnoLix.Models.Queries;
using CalnoLix.WebUI.Services.Interfaces;

namespace CalnoLix.WebUI.Services.Decorators;

public class ValidationBrowserQueryHandler<TQuery, TResult> : IBrowserQueryHandler<TQuery, TResult>
    where TQuery : IQuery
{
    private readonly IBrowserQueryHandler<TQuery, TResult> handler;
    private readonly IValidator<TQuery>? validator;

    public ValidationBrowserQueryHandler(IBrowserQueryHandler<TQuery, TResult> handler, IValidator<TQuery>? validator = null)
    {
        this.handler = handler;
        this.validator = validator;
    }

    public async Task<TResult> Handle(TQuery query, bool forceRefresh = false, CancellationToken? token = null)
    {
        if (validator is not null)
        {
            var validationResult = await validator.ValidateAsync(query);

            if (!validationResult.IsValid)
            {
                // Thrown rather than shown, so a logging handler wrapping this one can report it
                // as an error snackbar.
                throw new ValidationException(validationResult.Errors);
            }
        }

        return await handler.Handle(query, forceRefresh, token);
    }
}

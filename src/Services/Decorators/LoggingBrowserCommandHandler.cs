/*
 * Reports command failures to the user in a snackbar. Cancellation is rethrown untouched. An
 * access error becomes a warning plus a default response. Any other exception is shown as an error
 * and then rethrown.
 */
using CalnoLix.Models.Commands;
using CalnoLix.WebUI.Services.Interfaces;
using MudBlazor;

namespace CalnoLix.WebUI.Services.Decorators;

public class LoggingBrowserCommandHandler<TCommand, TResponse> : IBrowserCommandHandler<TCommand, TResponse>
    where TCommand : ICommand
{
    private readonly IBrowserCommandHandler<TCommand, TResponse> decoratedHandler;
    private readonly ISnackbar snackbar;

    public LoggingBrowserCommandHandler(
        IBrowserCommandHandler<TCommand, TResponse> decoratedHandler,
        ISnackbar snackbar)
    {
        this.decoratedHandler = decoratedHandler;
        this.snackbar = snackbar;
    }

    public async Task<TResponse> Handle(TCommand command)
    {
        try
        {
            return await this.decoratedHandler.Handle(command);
        }
        catch (OperationCanceledException)
        {
            // This clause comes first so that cancellation is not caught by the general clause and
            // shown as an error.
            throw;
        }
        catch (UnauthorizedAccessException ex)
        {
            // The exception message is shown to the user as is; the caller gets default, which is
            // null for reference types, and must handle it.
            this.snackbar.Add((ex.Message ?? "") + "", Severity.Warning);
            return default;
        }
        catch (Exception ex)
        {
            // The message is shown and the exception still propagates, so callers see the failure
            // as well.
            this.snackbar.Add("Error processing command: " + ex.Message, Severity.Error);
            throw;
        }
    }
}

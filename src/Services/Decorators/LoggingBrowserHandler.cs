/*
 * Reports query failures to the user in a snackbar. Cancellation passes through unchanged. An
 * access error is shown as a warning and turned into a default result. Any other exception is
 * shown as an error and rethrown.
 */
using CalnoLix.Models.Queries;
using CalnoLix.WebUI.Services.Interfaces;
using MudBlazor;

namespace CalnoLix.WebUI.Services.Decorators;

public class LoggingBrowserHandler<TQuery, TResponse> : IBrowserQueryHandler<TQuery, TResponse>
    where TQuery : IQuery
{
    private readonly IBrowserQueryHandler<TQuery, TResponse> decoratedHandler;
    private readonly ISnackbar snackbar;

    public LoggingBrowserHandler(
        IBrowserQueryHandler<TQuery, TResponse> decoratedHandler,
        ISnackbar snackbar)
    {
        this.decoratedHandler = decoratedHandler;
        this.snackbar = snackbar;
    }

    public async Task<TResponse> Handle(TQuery query, bool forceRefresh = false, CancellationToken? token = null)
    {
        try
        {
            return await this.decoratedHandler.Handle(query, forceRefresh, token);
        }
        catch (OperationCanceledException)
        {
            // This clause comes first so that cancelled queries are not reported to the user as
            // errors.
            throw;
        }
        catch (UnauthorizedAccessException ex)
        {
            this.snackbar.Add((ex.Message ?? "") + "", Severity.Warning);
            // Callers receive default, which is null for reference types; a CachingBrowserHandler
            // wrapping this handler will not store that value.
            return default;
        }
        catch (Exception ex)
        {
            // Rethrown after showing, so wrapping handlers and the calling component still see the
            // failure.
            this.snackbar.Add("Error processing query: " + ex.Message, Severity.Error);
            throw;
        }
    }
}

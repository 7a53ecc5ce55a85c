/*
 * Wraps a command handler so that after the command returns, every fantasy query cache prefix is
 * cleared before the response is handed back.
 */
using CalnoLix.WebUI.Services.Cache;
using CalnoLix.WebUI.Services.Interfaces;
using CalnoLix.Models.Commands;

namespace CalnoLix.WebUI.Services.Decorators;

/// <summary>
/// После успешного выполнения команды сбрасывает кэш запросов фэнтези.
/// </summary>
public class FantasyTeamsCacheInvalidatingHandlerDecorator<TCommand, TResponse> : IBrowserCommandHandler<TCommand, TResponse>
    where TCommand : ICommand
{
    private readonly IBrowserCommandHandler<TCommand, TResponse> handler;
    private readonly ICacheCleaner cacheCleaner;

    public FantasyTeamsCacheInvalidatingHandlerDecorator(
        IBrowserCommandHandler<TCommand, TResponse> handler,
        ICacheCleaner cacheCleaner)
    {
        this.handler = handler ?? throw new ArgumentNullException(nameof(handler));
        this.cacheCleaner = cacheCleaner ?? throw new ArgumentNullException(nameof(cacheCleaner));
    }

    public async Task<TResponse> Handle(TCommand command)
    {
        // If the command throws, the reset below does not run and the cached data stays as it was.
        var response = await this.handler.Handle(command);
        // Awaited before returning, so the caller's next query reads from the server instead of
        // from stale cached lists.
        await FantasyCacheInvalidation.ResetAsync(this.cacheCleaner);
        return response;
    }
}

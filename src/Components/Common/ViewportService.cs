/*
 * Wraps MudBlazor's browser viewport service with one observer subscription per instance, which
 * tracks the current breakpoint and re-raises each change as a .NET event. InitializeAsync must be
 * called before any breakpoint is reported, and DisposeAsync removes the subscription. Both take
 * the same semaphore, so they never run at the same time.
 */
using MudBlazor;
using MudBlazor.Services;

namespace CalnoLix.WebUI.Components.Common;

public class ViewportService : IAsyncDisposable
{
    private readonly IBrowserViewportService browserViewportService;
    private bool isSubscribed;
    private bool isDisposed;
    private readonly Guid observerId = Guid.NewGuid();
    private readonly SemaphoreSlim initLock = new(1, 1);

    public ViewportService(IBrowserViewportService browserViewportService)
    {
        this.browserViewportService = browserViewportService;
    }

    public Breakpoint CurrentBreakpoint { get; private set; }

    public event EventHandler<Breakpoint>? BreakpointChanged;

    public async Task InitializeAsync()
    {
        // Fast exit without the lock. The check is repeated inside the lock because another caller
        // may have subscribed while this one waited.
        if (isSubscribed || isDisposed)
        {
            return;
        }

        await initLock.WaitAsync();
        try
        {
            if (isSubscribed || isDisposed)
            {
                return;
            }

            // The final true argument asks for an immediate notification, so CurrentBreakpoint is
            // set without waiting for a resize.
            await browserViewportService.SubscribeAsync(observerId, OnResize, null, true);
            isSubscribed = true;
        }
        finally
        {
            initLock.Release();
        }
    }

    private Task OnResize(BrowserViewportEventArgs e)
    {
        CurrentBreakpoint = e.Breakpoint;
        OnBreakpointChanged(e.Breakpoint);
        return Task.CompletedTask;
    }

    public async ValueTask DisposeAsync()
    {
        if (isDisposed)
        {
            return;
        }

        await initLock.WaitAsync();
        try
        {
            if (isDisposed)
            {
                return;
            }

            if (isSubscribed)
            {
                await browserViewportService.UnsubscribeAsync(observerId);
                isSubscribed = false;
            }

            isDisposed = true;
        }
        finally
        {
            initLock.Dispose();
        }
    }

    protected virtual void OnBreakpointChanged(Breakpoint e)
    {
        BreakpointChanged?.Invoke(this, e);
    }
}

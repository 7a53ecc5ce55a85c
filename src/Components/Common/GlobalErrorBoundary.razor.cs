/*
 * Catches unhandled exceptions from its child tree, shows an error UI and snackbar, reports to a
 * JavaScript error-reporting hook, and tries to revive the subtree by itself. Initialization
 * registers the reporting endpoint with JavaScript, and no report is sent until that has
 * succeeded. Each error sets showErrorUi and, unless a chain is already running, starts a
 * background chain that calls Recover up to MaxAutoRecoverAttempts times after a delay.
 * ManualRecover and Dispose cancel that chain and clear the error state. The flags hasReported and
 * hasNotified limit reporting and notifying to one success each.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using MudBlazor;

namespace CalnoLix.WebUI.Components.Common;

public partial class GlobalErrorBoundary
{
    [Inject] private ISnackbar Snackbar { get; set; } = default!;
    [Inject] private HttpClient HttpClient { get; set; } = default!;
    [Inject] private IJSRuntime JsRuntime { get; set; } = default!;

    private bool isInitialized = false;
    private bool CanAutoRecover => autoRecoverAttempt < MaxAutoRecoverAttempts;
    private const int MaxAutoRecoverAttempts = 2;
    private const int AutoRecoverDelayMs = 1000;
    private int autoRecoverAttempt = 0;
    private bool hasReported = false;
    private bool hasNotified = false;
    private CancellationTokenSource autoRecoverCts = null;
    private bool isAutoRecoverScheduled = false;
    private bool showErrorUi = false;
    private Exception lastException = null;
    
    /// <summary>
    /// The path is appended with no separator, so the base address must supply the trailing slash.
    /// With a null BaseAddress the URL becomes just the relative path. If the JavaScript call
    /// throws, isInitialized stays false and every later report is skipped.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        if (isInitialized)
            return;

        try
        {
            var baseUrl = HttpClient.BaseAddress?.ToString();
            var reportingUrl = $"{baseUrl}api/log_client_error";
            
            await JsRuntime.InvokeVoidAsync("errorReporting.initialize", reportingUrl);
        }
        catch
        {
            isInitialized = false;
            return;
        }

        isInitialized = true;
    }

    protected override async Task OnErrorAsync(Exception exception)
    {
        // Фреймворк вызывает при каждом необработанном исключении компонента дерева (включая дочерние),
        // поэтому нужно защитить уже открытый UI и не запускать новый таймер на каждом событии.
        showErrorUi = true;
        lastException = exception;

        // The report is awaited before the snackbar is shown and before any recovery is scheduled.
        await TryReportOnceAsync(exception);
        TryNotifyOnce(exception);
        // A finished chain leaves autoRecoverAttempt at its maximum, so later errors start no new
        // chain until ManualRecover resets the counter.
        if (CanAutoRecover && !isAutoRecoverScheduled)
            ScheduleAutoRecoverChain();
    }

    private void ScheduleAutoRecoverChain()
    {
        // Предыдущая цепочка могла быть не отменена явно — берём свежий CTS и отменяем старый.
        autoRecoverCts?.Cancel();
        autoRecoverCts?.Dispose();
        autoRecoverCts = new CancellationTokenSource();
        var token = autoRecoverCts.Token;
        isAutoRecoverScheduled = true;
        autoRecoverAttempt = 0;

        _ = RunAutoRecoverChainAsync(token);
    }

    /// <summary>
    /// Each pass increments the counter and re-renders, so the attempt text can update. It then
    /// waits AutoRecoverDelayMs, hides the error UI and calls Recover on the renderer's dispatcher,
    /// and pauses 80 ms. The loop does not check whether the previous Recover worked. It stops only
    /// on cancellation or after the attempt limit, so there are at most two Recover calls per
    /// chain.
    /// </summary>
    private async Task RunAutoRecoverChainAsync(CancellationToken token)
    {
        // Фоновая задача: сама запускает Recover(), чтобы UI пытался “сам оживиться”.
        try
        {
            while (!token.IsCancellationRequested && autoRecoverAttempt < MaxAutoRecoverAttempts)
            {
                autoRecoverAttempt++;
                await InvokeAsync(StateHasChanged);

                await Task.Delay(AutoRecoverDelayMs, token);
                if (token.IsCancellationRequested)
                    break;

                await InvokeAsync(() =>
                {
                    showErrorUi = false;
                    Recover();
                });
                await Task.Delay(80, token);
            }
        }
        catch (OperationCanceledException)
        {
            // Нормальный сценарий при ручном Recover.
        }
        catch
        {
        }
        finally
        {
            // Clearing the flag here lets a later error schedule a new chain once the attempts
            // allow it.
            isAutoRecoverScheduled = false;
            await InvokeAsync(StateHasChanged);
        }
    }

    /// <summary>
    /// A failed JavaScript call leaves hasReported false, so the next error tries again. After one
    /// success, no later error is reported, because neither ManualRecover nor Dispose clears the
    /// flag.
    /// </summary>
    private async Task TryReportOnceAsync(Exception exception)
    {
        if (hasReported || !isInitialized)
            return;

        try
        {
            await JsRuntime.InvokeVoidAsync(
                "errorReporting.reportError",
                exception.Message,
                exception.StackTrace,
                "blazor_error_boundary",
                "unhandled_blazor_exception"
            );
            hasReported = true;
        }
        catch
        {
            hasReported = false;
        }
    }

    /// <summary>
    /// The snackbar stays until the user closes it. ManualRecover clears hasNotified, so the next
    /// error after a manual recovery shows a new snackbar.
    /// </summary>
    private void TryNotifyOnce(Exception exception)
    {
        if (hasNotified)
            return;

        try
        {
            Snackbar.Add($"Произошла ошибка: {GetUserMessage(exception)}", Severity.Error, options =>
            {
                options.VisibleStateDuration = 10000;
                options.ShowCloseIcon = true;
                options.RequireInteraction = true;
            }, null);
            hasNotified = true;
        }
        catch
        {
            hasNotified = false;
        }
    }

    private string GetUserMessage(Exception exception)
    {
        return string.IsNullOrWhiteSpace(exception.Message)
            ? "Неизвестная ошибка"
            : exception.Message;
    }

    /// <summary>
    /// Cancelling the running chain makes its pending Task.Delay throw, and the chain ends in its
    /// finally block. Resetting the counter makes automatic recovery available again for the next
    /// error.
    /// </summary>
    private Task ManualRecover()
    {
        autoRecoverCts?.Cancel();
        autoRecoverCts?.Dispose();
        autoRecoverCts = null;

        isAutoRecoverScheduled = false;
        autoRecoverAttempt = 0;
        hasNotified = false;
        showErrorUi = false;
        lastException = null;
        Recover();
        return Task.CompletedTask;
    }

    /// <summary>
    /// The clamp keeps the text in range before the first increment. Attempt 0 shows "1 из 2", and
    /// attempt 2 shows "2 из 2".
    /// </summary>
    private string GetRecoverAttemptText()
    {
        return $"{Math.Clamp(autoRecoverAttempt, 1, MaxAutoRecoverAttempts)} из {MaxAutoRecoverAttempts}";
    }

    /// <summary>
    /// Cancelling here stops a running chain, so it makes no further Recover calls after the
    /// component is torn down.
    /// </summary>
    public void Dispose()
    {
        autoRecoverCts?.Cancel();
        autoRecoverCts?.Dispose();
        autoRecoverCts = null;
        isAutoRecoverScheduled = false;
        showErrorUi = false;
        lastException = null;
    }
}

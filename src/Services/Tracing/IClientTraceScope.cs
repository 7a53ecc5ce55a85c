/*
 * Disposable trace scope contract that lets callers record an exception against it.
 */
namespace CalnoLix.WebUI.Services.Tracing;

public interface IClientTraceScope : IDisposable
{
    void MarkError(Exception exception);
}

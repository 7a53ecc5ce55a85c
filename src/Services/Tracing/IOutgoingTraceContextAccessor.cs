/*
 * Exposes the current outgoing trace context and asynchronously begins disposable trace scopes.
 */
namespace CalnoLix.WebUI.Services.Tracing;

public interface IOutgoingTraceContextAccessor
{
    OutgoingTraceContext Current { get; }

    Task<IClientTraceScope> BeginScope(string rootSpanName, string parameters, string userEmail);
}

/*
 * Holds at most one open scope in a single field: BeginScope puts a new Scope there, Current reads
 * its ids, and Dispose clears the field only while it still holds that scope, then builds a
 * ClientSpan and passes it to each exporter in turn. A scope begun while another is open takes
 * over Current without ending the first.
 */
using System.Diagnostics;

namespace CalnoLix.WebUI.Services.Tracing;

/// <summary>
/// Opens client trace scopes: each scope is a root span whose ids Current exposes while it is open,
/// and which is handed to the registered exporters when it is disposed.
/// </summary>
public class OutgoingTraceContextAccessor(IEnumerable<IClientSpanExporter> exporters) : IOutgoingTraceContextAccessor
{
    private readonly IEnumerable<IClientSpanExporter> exporters = exporters;
    private Scope? current;

    /// <summary>
    /// With no open scope both ids are null.
    /// </summary>
    public OutgoingTraceContext Current => new(current?.TraceId, current?.SpanId);

    public Task<IClientTraceScope> BeginScope(string rootSpanName, string parameters, string userEmail)
    {
        current = new Scope(this, rootSpanName, parameters, userEmail);
        return Task.FromResult<IClientTraceScope>(current);
    }

    private sealed class Scope(OutgoingTraceContextAccessor owner, string name, string parameters, string userEmail) : IClientTraceScope
    {
        private readonly DateTime started = DateTime.UtcNow;
        private readonly Stopwatch stopwatch = Stopwatch.StartNew();
        private string? error;

        public string TraceId { get; } = ActivityTraceId.CreateRandom().ToHexString();
        public string SpanId { get; } = ActivitySpanId.CreateRandom().ToHexString();

        public void MarkError(Exception exception) => error = exception.Message;

        public void Dispose()
        {
            // A scope that BeginScope has since replaced must not clear the newer one, so only the
            // scope still held resets the field.
            if (owner.current == this)
            {
                owner.current = null;
            }
            var span = new ClientSpan(TraceId, SpanId, name, parameters, userEmail, started, stopwatch.Elapsed, error);
            foreach (var exporter in owner.exporters)
            {
                exporter.Export(span);
            }
        }
    }
}

namespace CalnoLix.WebUI.Services.Tracing;

/// <summary>
/// The trace context of the scope that is open now; empty when none is.
/// </summary>
public record OutgoingTraceContext(string? TraceId, string? SpanId);

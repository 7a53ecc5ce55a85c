namespace CalnoLix.WebUI.Services.Tracing;

/// <summary>
/// One finished client-side span.
/// </summary>
public record ClientSpan(string TraceId, string SpanId, string Name, string Parameters, string UserEmail,
    DateTime StartedUtc, TimeSpan Duration, string? Error);

/*
 * Contract that takes one client span per call for export.
 */
namespace CalnoLix.WebUI.Services.Tracing;

public interface IClientSpanExporter
{
    void Export(ClientSpan span);
}

// Stand-in for the clipboard service of NetcodeHub.Packages.Extensions.Clipboard, which no registry
// serves here: the one member the app calls, copying through the browser's navigator.clipboard.
using Microsoft.JSInterop;

namespace NetcodeHub.Packages.Extensions.Clipboard;

public class ClipboardService(IJSRuntime jsRuntime)
{
    public async Task CopyAsync(string text) =>
        await jsRuntime.InvokeVoidAsync("navigator.clipboard.writeText", text);
}

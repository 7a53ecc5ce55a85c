/*
 * Forwards a visitor's consent choices to the browser-side clarityConsentManager.applyPreferences
 * function through JS interop, with the analytics flag first and the has-responded flag second.
 */
using CalnoLix.WebUI.Services.Interfaces;
using Microsoft.JSInterop;

namespace CalnoLix.WebUI.Services;

public class ClarityConsentService : IClarityConsentService
{
    private readonly IJSRuntime jsRuntime;

    public ClarityConsentService(IJSRuntime jsRuntime)
    {
        this.jsRuntime = jsRuntime;
    }

    public async Task ApplyPreferencesAsync(SiteConsentPreferences preferences)
    {
        await jsRuntime.InvokeVoidAsync(
            "clarityConsentManager.applyPreferences",
            preferences.AnalyticsEnabled,
            preferences.HasResponded);
    }
}

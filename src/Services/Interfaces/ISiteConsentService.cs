/*
 * Exposes the current preferences, an initialization flag and a PreferencesChanged event carrying
 * the preferences. Initializing, saving, accepting and declining analytics are all asynchronous.
 */
namespace CalnoLix.WebUI.Services.Interfaces;

public interface ISiteConsentService
{
    event Action<SiteConsentPreferences>? PreferencesChanged;

    SiteConsentPreferences CurrentPreferences { get; }

    bool IsInitialized { get; }

    Task InitializeAsync();

    Task SaveAsync(bool analyticsEnabled);

    Task AcceptAnalyticsAsync();

    Task DeclineAnalyticsAsync();
}

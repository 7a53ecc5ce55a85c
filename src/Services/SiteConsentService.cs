/*
 * Holds the visitor's analytics consent choice in memory and in local storage. It loads the choice
 * once and raises PreferencesChanged after loading and after each save.
 */
using Blazored.LocalStorage;
using CalnoLix.WebUI.Services.Interfaces;

namespace CalnoLix.WebUI.Services;

/// <summary>
/// HasResponded is false until a choice is saved. UpdatedAtUtc stays null until then.
/// </summary>
public sealed record SiteConsentPreferences(bool HasResponded, bool AnalyticsEnabled, DateTime? UpdatedAtUtc)
{
    public static SiteConsentPreferences Default { get; } = new(false, false, null);
}

public class SiteConsentService : ISiteConsentService
{
    private const string StorageKey = "siteConsentPreferences";
    private readonly ILocalStorageService localStorage;

    /// <summary>
    /// Holds Default until InitializeAsync or SaveAsync replaces it.
    /// </summary>
    public SiteConsentPreferences CurrentPreferences { get; private set; } = SiteConsentPreferences.Default;

    public SiteConsentService(ILocalStorageService localStorage)
    {
        this.localStorage = localStorage;
    }

    public event Action<SiteConsentPreferences>? PreferencesChanged;

    public bool IsInitialized { get; private set; }

    public async Task InitializeAsync()
    {
        // Later calls neither read storage nor raise the event again.
        if (IsInitialized)
            return;

        var stored = await localStorage.GetItemAsync<SiteConsentPreferences>(StorageKey);
        CurrentPreferences = stored ?? SiteConsentPreferences.Default;
        IsInitialized = true;
        // Raised even when nothing was stored, in which case it carries Default.
        PreferencesChanged?.Invoke(CurrentPreferences);
    }

    public Task AcceptAnalyticsAsync() => SaveAsync(true);

    public Task DeclineAnalyticsAsync() => SaveAsync(false);

    public async Task SaveAsync(bool analyticsEnabled)
    {
        CurrentPreferences = new SiteConsentPreferences(
            HasResponded: true,
            AnalyticsEnabled: analyticsEnabled,
            UpdatedAtUtc: DateTime.UtcNow);
        // Marks the service as initialized, so a later InitializeAsync cannot overwrite this
        // choice with older stored data.
        IsInitialized = true;

        await localStorage.SetItemAsync(StorageKey, CurrentPreferences);
        // Raised only after the storage write completes. If the write throws, the in-memory value
        // has already changed but no event fires.
        PreferencesChanged?.Invoke(CurrentPreferences);
    }
}

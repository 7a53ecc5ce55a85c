/*
 * Applies a given set of site consent preferences asynchronously.
 */
namespace CalnoLix.WebUI.Services.Interfaces;

public interface IClarityConsentService
{
    Task ApplyPreferencesAsync(SiteConsentPreferences preferences);
}

using CalnoLix.Models.DTOs.User;
using CalnoLix.Models.QueryResults;

namespace CalnoLix.WebUI.Services.Interfaces;

/// <summary>
/// Coordinates provider linking and link-status refresh for the account providers UI.
/// </summary>
public interface IProviderLinkingService
{
    Task LinkTelegramAsync();
    Task LinkGoogleAsync();
    Task UnlinkTelegramAsync();
    Task StartTelegramLoginRedirectAsync();
    Task StartTelegramLinkRedirectAsync();
    Task CompleteTelegramRedirectAsync();

    /// <summary>
    /// navigateToUrl is optional. When it is null, no target URL is passed.
    /// </summary>
    Task PersistSessionAsync(
        string email,
        string uid,
        UserDto currentUser,
        string? navigateToUrl = null);

    /// <summary>
    /// The result is nullable, so callers must handle a missing status.
    /// </summary>
    Task<GetAccountLinkStatusQueryResult?> LoadStatusAsync();
}

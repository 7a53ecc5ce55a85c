namespace CalnoLix.WebUI.Services;

/// <summary>
/// Orchestrates the "Share with thumbnail" flow.
/// </summary>
public interface IShareCardService
{
    /// <summary>
    /// Shares a card by its composite session key.
    /// </summary>
    /// <param name="kind">Cache-kind key of the card.</param>
    /// <param name="sessionId">Id of the session.</param>
    /// <param name="makePublicAsync">Optional async action invoked for a private card before sharing.</param>
    /// <param name="successMessage">Snackbar text on successful share.</param>
    /// <param name="name">Card title.</param>
    Task ShareAsync(string kind, int sessionId,
                    Func<Task> makePublicAsync = null,
                    string successMessage = null,
                    string name = null);
}

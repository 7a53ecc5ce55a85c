/*
 * Relays login requests: RequestLogin raises OnLoginRequested, and does nothing when there are no
 * subscribers.
 */
using System;

namespace CalnoLix.WebUI.Services
{
    public class LoginPromptService
    {
        public event Action? OnLoginRequested;

        public void RequestLogin() => OnLoginRequested?.Invoke();
    }
}

/*
 * Plain holder for three strings: Email, Uid and IdToken.
 */
namespace CalnoLix.WebUI.Services
{
    public sealed class ProviderSignInResult
    {
        public string Email { get; set; }
        public string Uid { get; set; }
        public string IdToken { get; set; }
    }
}

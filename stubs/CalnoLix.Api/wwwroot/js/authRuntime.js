// Sign-in stand-in served by the backend stand-in in place of the Google and Telegram SDKs, which
// cannot be reached here: it asks for an e-mail and returns a token that the stand-in's
// google_sign_in / telegram_sign_in functions accept.
const askEmail = () => {
    const email = window.prompt('E-mail для входа');
    return email && email.includes('@') ? email.trim() : null;
};

const token = (provider, email) => 'stub-' + provider + ':' + email;

window.AuthRuntime = { preloadAsync: async () => { } };
window.BrowserRuntime = { isMobile: () => /Android|iPhone|iPad|iPod/i.test(navigator.userAgent) };

window.signInGoogle = async () => {
    const email = askEmail();
    return email ? { email: email, uid: null, idToken: token('google', email) } : null;
};

window.signInTelegram = async () => {
    const email = askEmail();
    return email ? token('telegram', email) : null;
};

window.signOutGoogle = async () => 'ok';

window.startTelegramRedirect = (redirectUri, state) => {
    const email = askEmail();
    const url = new URL(redirectUri);
    if (email) {
        url.searchParams.set('code', token('telegram', email));
        url.searchParams.set('state', state);
    } else {
        url.searchParams.set('error', 'access_denied');
        url.searchParams.set('state', state);
    }
    window.location.href = url.toString();
};

export { };

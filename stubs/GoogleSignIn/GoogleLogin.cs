// Stand-in for the client's Google sign-in (the IGoogleLogin that LoginManager asks for an auth code): there is no Google
// sign-in service here, so it obtains no auth code and LoginManager's auth key stays unset.
using GameClient.Managers;

namespace GoogleSignIn
{
    public class GoogleLogin : IGoogleLogin
    {
        public void RequestAuthCode(LoginManager loginManager)
        {
        }
    }
}

/*
 * Requests a Google auth code on behalf of the given LoginManager.
 */
namespace GameClient.Managers
{
  public interface IGoogleLogin
  {
    void RequestAuthCode(LoginManager loginManager);
  }
}

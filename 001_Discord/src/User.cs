/*
 * Asks the server to swap the logged-in access token for a new one. When the server calls back on
 * this component by either callback name, it applies the stored token to Auth and raises
 * replaceSuccessfully. TryReplaceLocalUserId must run first, because it stores the token the
 * callbacks apply.
 */
using System;
using UnityDI;

namespace Discord
{
    // Attaches a new access token (a social account) to the current user on the server.
    [InjectableObject(InjectableScope.Singleton)]
    [RPCComponent(componentName, typeof(User))]
    public class User
    {
        private const string componentName = "user";

        [Dependency]
        protected IRpcClient rpc;
        [Dependency]
        protected Auth auth;
        [Dependency]
        protected LoginInfo loginInfo;

        /// <summary>
        /// Keeps the token between the request and the server's callback. A second request made
        /// before the callback overwrites it, so the later token is the one applied.
        /// </summary>
        private string newAccessToken;

        public event Action replaceSuccessfully;

        public void TryReplaceLocalUserId(string newAccessToken)
        {
            this.newAccessToken = newAccessToken;
            rpc.Send(new Invocation("auth", "replaceAccessToken", new ReplaceAccessTokenArguments
            {
                oldAccessToken = loginInfo.AccessToken,
                newAccessToken = newAccessToken,
                restartGame = new Callback(componentName, "onRestartGame"),
                continueGame = new Callback(componentName, "onContinueGame"),
            }));
        }

        public void onContinueGame()
        {
            auth.ReplaceAccessToken(newAccessToken);
            if (replaceSuccessfully != null)
            {
                replaceSuccessfully();
            }
        }

        public void onRestartGame()
        {
            onContinueGame();
        }
    }
}

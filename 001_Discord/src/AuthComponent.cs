/*
 * Keeps the logged-in user's identity and gives the RPC client the invocation to use when it opens
 * or restores a session. Login stores the access token and sets a loginUser invocation. When the
 * server answers through onLogin, the user id and groups are stored, loginComplete fires, and the
 * invocation switches to restoreUser, which carries them. Readiness is reported to Core through
 * IsReady; it becomes true once a user id is set, or from the start when the RPC client is in
 * silence mode.
 */
using UnityDI;
using UnityEngine;

namespace Discord
{
    [InjectableObject(InjectableScope.Singleton, typeof(AuthClientRpc), typeof(Auth), typeof(LoginInfo))]
    [RPCComponent(componentName, typeof(AuthClientRpc))]
    public class AuthComponent : Auth, LoginInfo, AuthClientRpc
    {
        [Dependency]
        protected Core core;
        [Dependency]
        protected IRpcClient rpc;
        [Dependency]
        protected RpcSystem system;

        private string userId = null;
        private bool isReady = false;

        private const string componentName = "auth";
        private const string loginUserMethod = "loginUser";
        private const string restoreUserMethod = "restoreUser";

        public string AccessToken { get; private set; }
        public string DeviceId { get; private set; }

        private void Login()
        {
            var arguments = new LoginArguments()
            {
                localUserId = AccessToken,
                deviceId = DeviceId,
            };
            // A null or empty id is left out, so after an RPC error the next login asks for a
            // fresh user.
            if(!string.IsNullOrEmpty(userId))
            {
                arguments.userId = userId;
            }
            var invocation = new Invocation(componentName, loginUserMethod, arguments);
            rpc.SetRestoringSessionInvocation(invocation);
        }

        private bool IsReady()
        {
            return isReady;
        }

        private void onRrcError(ErrorArguments error)
        {
            // Clearing the id through the setter also marks the component ready. Login then
            // installs a new loginUser invocation without a user id.
            UserId = "";
            Login();
        }

        public virtual void OnInjected()
        {
            userId = null;
            UserGroups = null;
            isReady = rpc.SilenceMode;
            DeviceId = UnityEngine.SystemInfo.deviceUniqueIdentifier;
            core.WatchForReadiness(IsReady);
            system.onRrcError += onRrcError;
        }

        public string UserId
        {
            get { return userId; }
            private set
            {
                userId = value;
                isReady = true;
            }
        }

        public System.Collections.Generic.Dictionary<string, string> UserGroups { get; private set; }
        
        public void Login(string accessToken)
        {
            AccessToken = accessToken;
            Login();
        }

        public event System.Action loginComplete;
        public event System.Action onContinueGame;

        private Invocation CreateRestoringSessionInvocation()
        {
            return new Invocation(componentName, restoreUserMethod, new LoginArguments() { localUserId = AccessToken, deviceId = DeviceId, userId = UserId, userGroups = UserGroups });
        }

        public void onLogin(SetUserIdArguments arguments)
        {
            UserId = arguments.userId;
            UserGroups = arguments.userGroups;
            if(loginComplete != null)
            {
                loginComplete();
            }
            rpc.SetRestoringSessionInvocation(CreateRestoringSessionInvocation());
        }

        public void onRestore(SetUserIdArguments arguments)
        {
        }

        /// <summary>
        /// Only rebuilds the restoring invocation with the new token; the stored user id and groups
        /// are kept.
        /// </summary>
        public void ReplaceAccessToken(string newAccessToken)
        {
            AccessToken = newAccessToken;
            rpc.SetRestoringSessionInvocation(CreateRestoringSessionInvocation());
        }
    }
}

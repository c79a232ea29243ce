using System;
using System.Collections.Generic;
using UnityDI;

namespace Discord
{
    public interface Auth : IDependent
    {
        void Login(string accessToken);
        void ReplaceAccessToken(string newAccessToken);
    }

    public interface LoginInfo
    {
        string UserId { get; }
        Dictionary<string, string> UserGroups { get; }
        string AccessToken { get; }
        string DeviceId { get; }
        event Action loginComplete;
    }

    // The calls the server makes on the "auth" component.
    public interface AuthClientRpc
    {
        void onLogin(SetUserIdArguments arguments);
        void onRestore(SetUserIdArguments arguments);
    }
}

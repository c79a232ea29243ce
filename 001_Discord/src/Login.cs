/*
 * Argument objects for the server's auth RPC calls: results that set the user, and requests to log
 * in or restore a session.
 */
using System.Collections.Generic;

namespace Discord
{
    public class SetUserIdArguments
    {
        public string userId { get; set; }
        public Dictionary<string, string> userGroups { get; set; }
        public bool signIn { get; set; }
    }

    public class LoginArguments
    {
        public string localUserId { get; set; }
        public string deviceId { get; set; }
        /// <summary>
        /// fsOptional lets FullSerializer deserialize the payload when userId or userGroups is
        /// absent.
        /// </summary>
        [FullSerializer.fsOptional]
        public string userId;
        [FullSerializer.fsOptional]
        public Dictionary<string, string> userGroups;
    }

    class ReplaceAccessTokenArguments
    {
        public string oldAccessToken { get; set; }
        public string newAccessToken { get; set; }
        public Callback restartGame { get; set; }
        public Callback continueGame { get; set; }
    }
}

using System;

namespace Discord
{
    // One call of a method of a named component, either way between client and server.
    public class Invocation
    {
        public string component;
        public string method;
        public object arguments;

        public Invocation()
        {
        }

        public Invocation(string component, string method, object arguments)
        {
            this.component = component;
            this.method = method;
            this.arguments = arguments;
        }
    }

    public class ErrorArguments
    {
        public const string VersionOutdatedError = "VersionOutdated";

        public string errorName;
        public string message;
    }

    public interface IRpcClient
    {
        bool SilenceMode { get; }
        event Action<bool> OnHeartBeatSent;
        void Send(Invocation invocation);
        void SendImmediately(Invocation invocation);
        void SetRestoringSessionInvocation(Invocation invocation);
    }

    // Errors the server reports through its "system" component.
    [InjectableObject(InjectableScope.Singleton)]
    [RPCComponent("system", typeof(RpcSystem))]
    public class RpcSystem
    {
        public event Action<ErrorArguments> onRrcError;

        public void onError(ErrorArguments error)
        {
            Log.Warning("RPC error {0}: {1}", error.errorName, error.message);
            if (onRrcError != null)
            {
                onRrcError(error);
            }
        }
    }
}

using System;
using UnityDI;

namespace Discord
{
    public class ServerTimeArguments
    {
        public long serverTime;
    }

    // Server time: the client clock shifted by the offset the server reported (unix milliseconds, UTC).
    [InjectableObject(InjectableScope.Singleton)]
    [RPCComponent(componentName, typeof(Time))]
    public class Time : IDependent
    {
        private const string componentName = "time";
        private static readonly DateTime epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        [Dependency]
        protected IRpcClient rpc;

        private TimeSpan offset = TimeSpan.Zero;

        internal static Time Current { get; private set; }

        public DateTime ServerNow
        {
            get { return DateTime.UtcNow + offset; }
        }

        public DateTime ClientNow
        {
            get { return DateTime.Now; }
        }

        public void OnInjected()
        {
            Current = this;
            rpc.Send(new Invocation(componentName, "getTime", null));
        }

        public void onTime(ServerTimeArguments arguments)
        {
            offset = epoch.AddMilliseconds(arguments.serverTime) - DateTime.UtcNow;
        }
    }
}

namespace ValroNex.Common
{
    /// <summary>
    /// A local notification a service wants: its type and the seconds from now until it fires.
    /// </summary>
    public class NotificationInfo
    {
        public string notificationType;
        public int timeInterval;
    }
}

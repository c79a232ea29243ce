/*
 * Sends a text log and reports success or failure through a callback.
 */
using System;

namespace ValroNex.Common
{
    public interface LogSender
    {
        void SendLog(string text, Action<bool> onComplete);
    }
}

/*
 * Works as the client side of the server's "email" RPC component. Requests go out through
 * rpc.Send, and the on* methods take the replies, update a local message cache and unread count,
 * and raise updated. A readMessage reply removes that message from the cache, lowers the count and
 * raises applyMessage with it, so listeners can apply its attachment. GetCount returns only the
 * last count received, so it reads 0 until the first reply arrives.
 */
using System;
using System.Collections.Generic;
using Discord;
using UnityDI;

namespace ValroNex.Email
{
    /// <summary>
    /// The player's mailbox on the game server ("email" RPC component): unread count, messages, sending,
    /// and reading a message, which applies its attachment.
    /// </summary>
    [InjectableObject(InjectableScope.CrossSceneSingleton, new[] { typeof(Email), typeof(EmailInfo), typeof(EmailClientRpc) }, null)]
    [RPCComponent(componentName, typeof(EmailClientRpc))]
    public class EmailComponent : Email, EmailInfo, EmailClientRpc
    {
        private const string componentName = "email";
        // Every list request and every read request asks for at most 20 messages, starting from
        // message id 0.
        private const int MessagesLimit = 20;

        [Dependency]
        protected IRpcClient rpc;

        // Each getMessagesWithParams reply replaces this whole list.
        private readonly List<MessageInfo> messages = new List<MessageInfo>();
        private int unreadCount;

        public event Action<MessageInfo> applyMessage = delegate { };
        public event Action updated = delegate { };

        public void Update()
        {
            // The two requests are separate, and each reply raises updated on its own, so
            // listeners may see the count and the list change at different moments.
            rpc.Send(new Invocation(componentName, "getUnreadMessagesCount", null));
            rpc.Send(new Invocation(componentName, "getMessagesWithParams",
                new GetMessagesWithParamsArguments { limit = MessagesLimit, startMessageId = 0 }));
        }

        public void Send(string userId, string text, Attach attach)
        {
            rpc.Send(new Invocation(componentName, "sendMessage",
                new SendMessageArguments { userId = userId, text = text, attach = attach }));
        }

        public void MarkAsRead(int messageId)
        {
            rpc.Send(new Invocation(componentName, "readMessage",
                new ReadMessageArguments { msgId = messageId, limit = MessagesLimit, startMessageId = 0 }));
        }

        public int GetCount()
        {
            return unreadCount;
        }

        public void onGetUnreadMessagesCount(SetUnreadMessagesCountArguments arguments)
        {
            unreadCount = arguments.count;
            updated();
        }

        public void onGetMessagesWithParams(SetMessagesArguments arguments)
        {
            // The list is cleared first so it mirrors only the latest reply. A reply whose
            // messages field is null leaves the list empty.
            messages.Clear();
            if (arguments.messages != null)
            {
                messages.AddRange(arguments.messages);
            }
            updated();
        }

        public void onSendMessage(SendMessageCompleteArguments arguments)
        {
            Log.Info("Message sent: {0}", arguments.result);
        }

        public void onReadMessage(ReadMessageCompleteArguments arguments)
        {
            // Only a message still in the cache is applied. A second reply for the same id finds
            // nothing, so an attachment is applied at most once per cached message.
            var message = messages.Find(m => m.messageId == arguments.msgId);
            if (message != null)
            {
                messages.Remove(message);
                // The count is clamped at 0, so extra read replies can never make it negative.
                unreadCount = Math.Max(0, unreadCount - 1);
                applyMessage(message);
            }
            updated();
        }
    }
}

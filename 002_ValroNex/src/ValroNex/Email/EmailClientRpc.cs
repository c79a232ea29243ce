/*
 * Callbacks for the results of email RPC calls: the unread count, fetched messages, a completed
 * send and a completed read, each receiving its own argument type.
 */
using ValroNex.Wishes;

namespace ValroNex.Email
{
  public interface EmailClientRpc
  {
    void onGetUnreadMessagesCount( SetUnreadMessagesCountArguments arguments );
    void onGetMessagesWithParams( SetMessagesArguments arguments );
    void onSendMessage( SendMessageCompleteArguments arguments );
    void onReadMessage( ReadMessageCompleteArguments arguments );
  }
}

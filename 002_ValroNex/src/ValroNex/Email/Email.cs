/*
 * Sends a text with an attachment to a user id, marks messages read by int id, and declares events
 * for applied messages and updates.
 */
using System;
using ValroNex.Wishes;

namespace ValroNex.Email
{
  public interface Email
  {
    void Update();

    void Send( string userId, string text, Attach attach
    );
    void MarkAsRead( int messageId );

    event Action<MessageInfo> applyMessage;
    event Action updated;
  }
}

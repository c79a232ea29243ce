/*
 * Supplies notification info as a list and handles a notification given its type string.
 */
using System.Collections.Generic;


namespace ValroNex.Common
{
  public interface NotificationInfoService
  {
    List<NotificationInfo> GetNotificationsInfo();
    void HandleNotification(string notificationType);
  }
}

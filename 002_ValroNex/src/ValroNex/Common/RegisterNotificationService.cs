/*
 * Registers notification info services under names, with an enabled switch and an Initialize call.
 */
namespace ValroNex.Common
{
  public interface RegisterNotificationService
  {
    void RegisterService(NotificationInfoService infoService, string serviceName);

    bool Enabled
    {
      get;
      set;
    }

    void Initialize();
  }
}

/*
 * Initialize links Schedule to Core's onApplicationPause and Deliver to onApplicationFocus. A
 * service is asked for notifications only if it was registered by name before the pause. Schedule
 * gives each wanted notification a local fire time, and Deliver passes the ones that are due to
 * their service by name, then forgets the whole list.
 */
using System;
using System.Collections.Generic;
using Discord;
using UnityDI;
using UnityEngine;

namespace ValroNex.Common
{
    /// <summary>
    /// Local notifications: when the game goes to the background it asks every registered service what to
    /// notify and schedules it (recorded and logged); back in the game, the notifications that came due
    /// are handed to their services.
    /// </summary>
    [InjectableObject(InjectableScope.CrossSceneSingleton, new[] { typeof(RegisterNotificationService) }, null)]
    public class LocalNotificationService : RegisterNotificationService
    {
        // PlayerPrefs key for the setting. A missing key reads as 1, so notifications are on by
        // default.
        private const string EnabledKey = "notifications_enabled";

        // One recorded notification: the name of the service it goes back to, its type and its
        // local fire time.
        private class Scheduled
        {
            public string service;
            public string type;
            public DateTime fireTime;
        }

        [Dependency]
        protected Core core;

        private readonly Dictionary<string, NotificationInfoService> services = new Dictionary<string, NotificationInfoService>();
        private readonly List<Scheduled> scheduled = new List<Scheduled>();

        public bool Enabled
        {
            get { return PlayerPrefs.GetInt(EnabledKey, 1) == 1; }
            set
            {
                PlayerPrefs.SetInt(EnabledKey, value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }

        public void RegisterService(NotificationInfoService infoService, string serviceName)
        {
            // Registering the same name again replaces the earlier service.
            services[serviceName] = infoService;
        }

        public void Initialize()
        {
            core.onApplicationPause += Schedule;
            core.onApplicationFocus += Deliver;
        }

        private void Schedule()
        {
            // Each pause rebuilds the list, so a second pause before focus returns replaces the
            // first schedule. While notifications are disabled, the list stays empty.
            scheduled.Clear();
            if (!Enabled)
            {
                return;
            }

            foreach (var service in services)
            {
                foreach (var info in service.Value.GetNotificationsInfo())
                {
                    // For example, a timeInterval of 3600 fires one hour after the pause.
                    var fireTime = DateTime.Now.AddSeconds(info.timeInterval);
                    scheduled.Add(new Scheduled { service = service.Key, type = info.notificationType, fireTime = fireTime });
                    Log.Info("Local notification '{0}' scheduled for {1}", info.notificationType, fireTime);
                }
            }
        }

        private void Deliver()
        {
            var now = DateTime.Now;
            foreach (var notification in scheduled)
            {
                NotificationInfoService service;
                // Only notifications already due are passed on; one due in an hour is skipped if
                // focus returns after ten minutes.
                if (notification.fireTime <= now && services.TryGetValue(notification.service, out service))
                {
                    service.HandleNotification(notification.type);
                }
            }
            // Notifications not yet due are dropped as well, and the next pause schedules again
            // from scratch.
            scheduled.Clear();
        }
    }
}

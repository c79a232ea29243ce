/*
 * Grants a daily batch of hearts once scheduled times of day have passed, keeping the times
 * already claimed for the current server day in saved state. GetGeneratedHearts clears that state
 * when the server date changes, claims every passed unclaimed time, saves, and reports the hearts.
 * PeekGeneratedHearts applies the same test without changing state, and GetNotificationsInfo uses
 * it to add at most one notification.
 */
using System;
using System.Collections.Generic;

using Discord;

using ValroNex.Common;
using ValroNex.Farm.Settings;
using ValroNex.Saga;

using UnityDI;

namespace ValroNex.Farm
{
	/// <summary>
	/// Saved state: the date of lastSavedTime tells which day timeList belongs to.
	/// </summary>
	public class CheckpointState {
		public DateTime lastSavedTime;
		public readonly List<DateTime> timeList = new List<DateTime>();
	}

	[InjectableObject(default(InjectableScope), typeof(HeartsGenerator))]
	public class HeartsController : DataController<CheckpointState>, IDependent, HeartsGenerator, NotificationInfoService
	{
		[Dependency]
		private HeartsSpawnTimetable settings;

		[Dependency]
		private Time timeManager;

		[Dependency]
		private SagaInfo sagaInfo;

		protected override void Init()
		{
		}

		protected override CheckpointState CreateDefaultState() {
			return new CheckpointState();
		}

		protected override string componentName
		{
			get
			{
				return "heartsGenerator";
			}
		}

		private bool Available {
			get {
				return sagaInfo.ProceedLevel >= settings.unlockLevel;
			}
		}

		public int GetGeneratedHearts() {

			var now = timeManager.ServerNow;

			// A new server date discards the previous day's claims; a default lastSavedTime also
			// triggers this on the first call.
			if (now.Date != Data.lastSavedTime.Date) {
				Data.timeList.Clear ();
				Data.lastSavedTime = now;
				Save();
			}

			bool heartsGeneratedFlag = false;

			if (Available) {

				foreach (var heartTime in settings.Get()) {

					if (!Data.timeList.Contains (heartTime)) {

						// Only hour and minute are compared, and the current time must be strictly
						// later: a 09:30 slot becomes claimable from 09:31.
						if (now.Hour > heartTime.Hour || (now.Hour == heartTime.Hour && now.Minute > heartTime.Minute)) {

							heartsGeneratedFlag = true;
							Data.lastSavedTime = now;
							Data.timeList.Add (heartTime);
						}
					} 
				}

				Save ();
			}

			// Any number of newly claimed slots yields a single heartsCount, e.g. 08:00 and 12:00
			// both claimed at 13:00 still give one batch.
			return heartsGeneratedFlag ? settings.heartsCount : 0;
		}

		private int PeekGeneratedHearts() {
			var now = timeManager.ServerNow;
			bool sameDay = now.Date == Data.lastSavedTime.Date;
			if (Available) {
				foreach (var heartTime in settings.Get()) {
					// On a new day the stored list is ignored rather than cleared, matching the
					// reset GetGeneratedHearts would perform.
					if ((!sameDay || !Data.timeList.Contains (heartTime)) && (now.Hour > heartTime.Hour || (now.Hour == heartTime.Hour && now.Minute > heartTime.Minute))) {
						return settings.heartsCount;
					}
				}
			}
			return 0;
		}

		public List<NotificationInfo> GetNotificationsInfo()
		{
			var notificationInfos = new List<NotificationInfo>();

			var lives = PeekGeneratedHearts();
			if (lives > 0) {

				var info = new NotificationInfo() {
					notificationType = "daily_extra_lives",
					timeInterval = settings.GetLocalNotificationInterval(),
				};

				notificationInfos.Add(info);
			}

			return notificationInfos;
		}

		public void HandleNotification(string notificationType)
		{
		}
	}
}

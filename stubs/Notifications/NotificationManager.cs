// Stand-in for the phone's local notifications (Assets.SimpleAndroidNotifications): it keeps what is scheduled,
// in Scheduled, until cancelled.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    public enum NotificationIcon { Bell, Clock, Event, Heart, Message, Star }

    public class NotificationParams
    {
        public int Id;
        public TimeSpan Delay;
        public string Title;
        public string Message;
        public string Ticker;
        public bool Sound;
        public bool Vibrate;
        public bool Light;
        public NotificationIcon SmallIcon;
        public Color SmallIconColor;
        public string LargeIcon;
    }

    public static class NotificationManager
    {
        private static readonly List<NotificationParams> scheduled = new List<NotificationParams>();

        public static IReadOnlyList<NotificationParams> Scheduled { get { return scheduled.ToArray(); } }

        /// <summary>
        /// The parameters are only stored; unlike the plug-in, no Android notification is ever
        /// posted, whatever the Delay.
        /// </summary>
        public static int SendCustom(NotificationParams notificationParams)
        {
            scheduled.Add(notificationParams);
            return notificationParams.Id;
        }

        public static void CancelAll() { scheduled.Clear(); }
    }
}

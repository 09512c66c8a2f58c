// Stand-in for the OneSignal Unity SDK (push notifications). No push service is reachable here:
// the stand-in service hands a notification to the device with OneSignal.OpenNotification, which
// is what the SDK does when the player taps one — the app's NotificationOpened handler gets it,
// on the frame loop's thread. A tap before the app's EndInit is held and handed over at EndInit,
// as the SDK does with the notification that started the app.
using System.Collections.Generic;

public class OneSignal
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    /// <summary>How a notification that comes while the app is in front is shown.</summary>
    public enum OSInFocusDisplayOption
    {
        None
    }

    private static NotificationOpened opened;
    private static readonly List<OSNotificationOpenedResult> held = new List<OSNotificationOpenedResult>();

    /// <summary>Starts the set-up with the app's OneSignal id and its Google project number.</summary>
    public static UnityBuilder StartInit(string appId, string googleProjectNumber)
    {
        return new UnityBuilder();
    }

    /// <summary>
    /// The stand-in service: a notification with this data reaches the device and the player taps
    /// it. True when the app's handler got it; false when it is held until the app's EndInit.
    /// </summary>
    public static bool OpenNotification(Dictionary<string, object> additionalData)
    {
        var result = new OSNotificationOpenedResult
        {
            notification = new OSNotification { payload = new OSNotificationPayload { additionalData = additionalData } }
        };
        if (opened == null)
        {
            held.Add(result);
            return false;
        }
        opened(result);
        return true;
    }

    /// <summary>The set-up StartInit begins; EndInit ends it.</summary>
    public class UnityBuilder
    {
        private NotificationOpened notificationOpened;

        public UnityBuilder InFocusDisplaying(OSInFocusDisplayOption display)
        {
            return this;
        }

        public UnityBuilder HandleNotificationOpened(NotificationOpened handler)
        {
            notificationOpened = handler;
            return this;
        }

        /// <summary>Ends the set-up: the handler gets the taps, first those held.</summary>
        public void EndInit()
        {
            opened = notificationOpened;
            if (opened == null)
            {
                return;
            }
            var waiting = held.ToArray();
            held.Clear();
            foreach (var result in waiting)
            {
                opened(result);
            }
        }
    }
}

/// <summary>A tapped notification.</summary>
public class OSNotificationOpenedResult
{
    public OSNotification notification;
}

public class OSNotification
{
    public OSNotificationPayload payload;
}

/// <summary>A notification's content; additionalData is the data the sender put in.</summary>
public class OSNotificationPayload
{
    public Dictionary<string, object> additionalData;
}

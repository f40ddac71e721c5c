using System;

#if UNITY_IOS
using Unity.Notifications.iOS;
#endif

public class CNotificationIOS : INotification
{
#if UNITY_IOS
    AuthorizationRequest authorizationRequest;
#endif

    #region Normal Method

    public void Init()
    {
    }

    public void SendNotification(int id, string title, string content, string small_icon, string big_icon, long delay, bool hasSound = false, bool hasVibrate = false)
    {
#if UNITY_IOS              
        //Register NotificationSettings
        var authorizationOption = AuthorizationOption.Alert | AuthorizationOption.Badge;

        //request authorization; it finishes on its own, so the main thread is not held for it
        if (authorizationRequest == null)
            authorizationRequest = new AuthorizationRequest(authorizationOption, true);

        //Schedule the notification

        iOSNotificationTimeIntervalTrigger notiTrigger = new iOSNotificationTimeIntervalTrigger()
        {
            TimeInterval = new TimeSpan(0, 0, (int)delay),
        };

        var notification = new iOSNotification()
        {
            // You can optionally specify a custom identifier which can later be used to cancel the notification, if you don't set one, a unique string will be generated automatically.
            Identifier = "_notification_" + id,
            Title = title,
            Body = content,
            Subtitle = null,
            ShowInForeground = true,
            ForegroundPresentationOption = (PresentationOption.Alert | PresentationOption.Sound),
            CategoryIdentifier = "category_a",
            ThreadIdentifier = "thread1",
            Trigger = notiTrigger,
            Badge = 1,
        };

        iOSNotificationCenter.ScheduleNotification(notification);
#endif
    }

    public void CancelNotification(int id)
    {
#if UNITY_IOS
        iOSNotificationCenter.RemovePendingNotificationRequest("_notification_" + id);
#endif
    }

    public void CancelAllNotification()
    {
#if UNITY_IOS
        iOSNotificationCenter.RemoveAllScheduledNotifications();
        iOSNotificationCenter.RemoveAllDeliveredNotifications();
#endif
    }

    public void OnApplicationPause(bool paused) { }

    #endregion Normal Method
}

/*
 * Serializable settings for a local notification, and a group that returns one of its
 * notifications at random.
 */
using UnityEngine;

[System.Serializable]
public class NotificationItem
{
    public int id;
    public string title;
    public string content;
    public string small_icon;
    public string big_icon;
    public bool hasSound;
    public bool hasVibrate;
    public NotificationType notificationType;

    public NotificationTimeType notificationTimeType;

    public int delayTime;
    public int delayDate;
    public System.DayOfWeek dateInWeek;


    public int exactHour;
    public int exactMinute;
    public int exactSecond;
    public string exactDate;

    public int repeatTimes;
    public bool onlyShowFirstTime;
}

[System.Serializable]
public class NotificationGroup
{
    public int groupId;
    [System.Serializable]
    public class Element
    {
        public NotificationItem item;
        public int chance;
    }

    public Element[] elements;

    /// <summary>
    /// Random.Range with ints excludes its upper bound, so each element is equally likely to be
    /// picked, whatever its chance value.
    /// </summary>
    public NotificationItem GetItem()
    {
        return elements[Random.Range(0, elements.Length)].item;
    }
}

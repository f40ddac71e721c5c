/// <summary>
/// Ball counting goes by three names and timed play by two; the aliases share one value.
/// </summary>
public enum GameplayMode
{
    STANDARD = 0,
    COUNTING = STANDARD,
    ADVENTURE = STANDARD,
    TIMED = 1,
    TIME_ATTACK = TIMED
}

/// <summary>
/// Game mode an item is kept out of; None restricts nothing.
/// </summary>
public enum RestrictMode
{
    None, Time, Ball
}

public enum MatchState
{
    LOCKED, UNLOCKED, PASSED
}

public enum PurchaseMode
{
    Ads, Gold, IAP
}

public enum QuickBuyOption
{
    Gold, Energy
}

public enum NotificationType
{
}

public enum NotificationTimeType
{
}

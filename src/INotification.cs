/// <summary>
/// Local notifications of one platform.
/// </summary>
public interface INotification
{
    void Init();
    /// <summary>
    /// Callers that leave out the last two arguments pass false for both hasSound and hasVibrate.
    /// </summary>
    void SendNotification(int id, string title, string content, string small_icon, string big_icon, long delay, bool hasSound = false, bool hasVibrate = false);
    void CancelNotification(int id);
    void CancelAllNotification();
    /// <summary>
    /// Takes the same paused flag that Unity's OnApplicationPause message receives.
    /// </summary>
    void OnApplicationPause(bool paused);
}

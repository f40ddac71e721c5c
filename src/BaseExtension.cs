using UnityEngine;

public static class BaseExtension
{
    /// <summary>
    /// Sets the object active only when its own state differs.
    /// </summary>
    public static void SetActiveSelf(this GameObject gameObject, bool active)
    {
        if (gameObject.activeSelf != active)
        {
            gameObject.SetActive(active);
        }
    }
}

using UnityEngine;

/// <summary>
/// Holds the vendor services and starts them: every Init, then every Setup.
/// </summary>
public class ThirdPartySystem : SingletonSystem<ThirdPartySystem>
{
    [SerializeField] private BaseThirdParty[] thirdParties;

    public override void StartSystem()
    {
        for (int i = 0; i < thirdParties.Length; i++)
        {
            thirdParties[i].Init();
        }
        for (int i = 0; i < thirdParties.Length; i++)
        {
            thirdParties[i].Setup();
        }
    }

    /// <summary>
    /// The first service of type T, or null when none is held.
    /// </summary>
    public static T Get<T>() where T : BaseThirdParty
    {
        BaseThirdParty[] list = Instance.thirdParties;
        for (int i = 0; i < list.Length; i++)
        {
            if (list[i] is T)
            {
                return (T)list[i];
            }
        }
        return null;
    }
}

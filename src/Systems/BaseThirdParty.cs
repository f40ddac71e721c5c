using UnityEngine;

/// <summary>
/// A vendor service on the ThirdPartySystem object. Init runs for every service first, then Setup,
/// so Setup may rely on any other service's Init.
/// </summary>
public class BaseThirdParty : MonoBehaviour
{
    public virtual void Init()
    {
    }

    public virtual void Setup()
    {
    }
}

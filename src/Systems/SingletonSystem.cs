using UnityEngine;

/// <summary>
/// A system with one object in the scene, reachable through Instance once its Awake has run.
/// The bootstrap calls StartSystem when the system may begin its work.
/// </summary>
public class SingletonSystem<T> : MonoBehaviour where T : SingletonSystem<T>
{
    public static T Instance { get; private set; }

    protected virtual void Awake()
    {
        Instance = (T)this;
    }

    public virtual void StartSystem()
    {
    }
}

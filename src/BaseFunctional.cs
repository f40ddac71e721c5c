/*
 * Holds one asset for subclasses: Set stores it and then calls OnSetAsset, and Done runs OnPreDone
 * while the asset is still set, then clears it.
 */
using UnityEngine;

public abstract class BaseFunctional
{
    
}

public abstract class BaseFunctionalGeneric<T> : BaseFunctional where T : class
{
    protected T asset;

    public void Set(T asset)
    {
        this.asset = asset;
        OnSetAsset();
    }

    protected virtual void OnSetAsset()
    {

    }

    public void Done()
    {
        OnPreDone();
        asset = null;
    }

    protected virtual void OnPreDone()
    {

    }
}

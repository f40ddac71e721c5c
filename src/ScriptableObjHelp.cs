/*
 * Creates a runtime ScriptableObject marked DontSave, so it is neither saved nor unloaded as an
 * unused asset.
 */
using UnityEngine;

public class ScriptableObjHelp {

	public static T Create<T>() where T : ScriptableObject
	{
        var obj = ScriptableObject.CreateInstance<T>();
        obj.hideFlags = HideFlags.DontSave;
        return obj;
    }
}

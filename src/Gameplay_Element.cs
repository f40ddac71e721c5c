/*
 * Places a map object from its saved data: position, Z rotation, and each Gameplay_Attribute set
 * up with the property data found by that attribute's id. OnInit then runs for subclasses, and
 * last, the rotation is reset to identity when allowChangeRotation is false.
 */
using UnityEngine;

public class Gameplay_Element : MonoBehaviour
{
    public string id;
    public bool allowChangeRotation = true;

    // is not allow changing rotation then set to 0

    public void Init(MapData.PlaceObjectData obj)
    {
        transform.localPosition = obj.position;
        transform.localRotation = Quaternion.Euler(0, 0, obj.rotZ);

        Gameplay_Attribute[] attributes = GetComponents<Gameplay_Attribute>();
        for (int i = 0; i < attributes.Length; i++)
        {
            MapData.PlaceObjectData.PropertyInfo pd = obj.GetPropertyInfo(attributes[i].id);
            attributes[i].Init(pd);
        }

        // OnInit runs before the rotation reset, so subclasses still see the rotation from the
        // map.
        OnInit();

        if (!allowChangeRotation)
        {
            transform.localRotation = Quaternion.identity;
        }
    }

    /// <summary>
    /// Empty by default; subclasses override it for their own setup.
    /// </summary>
    protected virtual void OnInit()
    {

    }
}

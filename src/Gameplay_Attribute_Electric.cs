/*
 * Marks an object as electric when its JSON property value is positive; a null info leaves it
 * non-electric instead of being parsed.
 */
using UnityEngine;

public class Gameplay_Attribute_Electric : Gameplay_Attribute
{
    public bool isElectric;

    protected override void OnInit(MapData.PlaceObjectData.PropertyInfo info)
    {
        if (info != null)
        {
            Property electric = JsonUtility.FromJson<Property>(info.content);
            isElectric = electric.value > 0;
        }
        else
        {
            isElectric = false;
        }
    }
}

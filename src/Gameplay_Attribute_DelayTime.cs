/*
 * Reads a single JSON property from the placed object's data into delayTime.
 */
using UnityEngine;

public class Gameplay_Attribute_DelayTime : Gameplay_Attribute
{
    public float delayTime;

    protected override void OnInit(MapData.PlaceObjectData.PropertyInfo info)
    {
        Property data = JsonUtility.FromJson<Property>(info.content);
        delayTime = data.value;
    }
}

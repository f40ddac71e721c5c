/*
 * Parses a single JSON property into ballSpeedChange; this class neither applies the value nor
 * invokes OnCollideWithBall itself.
 */
using UnityEngine;
using System;
public class Gameplay_Attribute_BallSpeedChange : Gameplay_Attribute
{
    public float ballSpeedChange;

    public System.Action OnCollideWithBall;

    protected override void OnInit(MapData.PlaceObjectData.PropertyInfo info)
    {
        Property speedChange = JsonUtility.FromJson<Property>(info.content);
        ballSpeedChange = speedChange.value;
    }
}

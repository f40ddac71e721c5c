/*
 * Spins rotatorTf without stopping about the world z axis at speed degrees per second. OnInit
 * reads speed from JSON and enables the component so that FixedUpdate starts running.
 */
using UnityEngine;

public class Gameplay_Attribute_CircleRotate : Gameplay_Attribute
{
    [SerializeField]
    private Transform rotatorTf;
    [SerializeField]
    private float speed;

    protected override void OnInit(MapData.PlaceObjectData.PropertyInfo info)
    {
        Property speedProperty = JsonUtility.FromJson<Property>(info.content);
        speed = speedProperty.value;
        this.enabled = true;
    }

    public override void ResetAttribute()
    {
        rotatorTf.localRotation = Quaternion.identity;
    }

    private void FixedUpdate()
    {
        rotatorTf.Rotate(new Vector3(0, 0, speed * Time.fixedDeltaTime), Space.World);
    }
}

/*
 * Swings a transform back and forth about the z axis, turnAngle degrees wide and centred on its
 * starting rotation, at turnSpeed degrees per second. OnInit reads both values from JSON and
 * leaves the component off until SetEnable(true) is called.
 */
using UnityEngine;
public class Gameplay_Attribute_AutoRotate : Gameplay_Attribute
{
    public float turnSpeed;
    public float turnAngle;
    float direction = 1;
    float rotateAngle;
    public Transform rotator;

    [SerializeField] Quaternion originalRot;

    /// <summary>
    /// Lets Awake skip its reset once ResetAttribute has already run.
    /// </summary>
    bool hasBeenReset;
    private void Awake()
    {
        if (!hasBeenReset)
        {
            ResetAttribute();
        }
    }

    public void SetEnable(bool enable)
    {
        this.enabled = enable;
        rotator.gameObject.SetActiveSelf(enable);
    }

    public override void ResetAttribute()
    {
        if (!hasBeenReset)
        {
            hasBeenReset = true;
        }
        direction = 1;
        rotateAngle = 0;
        
        if(rotator == null)
        {
            rotator = transform;
        }
        // The local rotation is zeroed before originalRot is captured, so the swing is centred on
        // the parent's orientation.
        rotator.localRotation = Quaternion.identity;
        originalRot = rotator.rotation;

        
    }

    protected override void OnInit(MapData.PlaceObjectData.PropertyInfo info)
    {
        PropertyWrapper result = JsonUtility.FromJson<PropertyWrapper>(info.content);
        turnSpeed = result.GetProperty(GameAttributeKey.TURN_SPEED).value;
        turnAngle = result.GetProperty(GameAttributeKey.TURN_ANGLE).value;
        originalRot = rotator.rotation;
        SetEnable(false);
    }

    private void FixedUpdate()
    {
        // The direction flips once the angle passes half the range. With turnAngle 90 the object
        // swings between about -45 and +45 degrees, overshooting by up to one step.
        float checkTurnAngle = turnAngle / 2;
        if (rotateAngle < -checkTurnAngle)
        {
            direction = 1;
        }
        else if (rotateAngle > checkTurnAngle)
        {
            direction = -1;
        }
        
        rotateAngle += turnSpeed * direction * Time.fixedDeltaTime;
        Quaternion rot = Quaternion.Euler(0,0,rotateAngle);
        rotator.rotation = originalRot * rot;
    }
}

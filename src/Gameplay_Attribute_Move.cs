/*
 * Moves an object back and forth along a line through its starting local position, moveDistance to
 * each side along moveAngle degrees, at moveSpeed progress units per second. OnInit computes the
 * endpoints from JSON and adds the object's own z rotation to the angle, then waits for
 * SetEnable(true). With selfStart, Start uses the serialized values instead and begins moving at
 * once.
 */
using UnityEngine;

public class Gameplay_Attribute_Move : Gameplay_Attribute
{
    public float moveAngle;
    public float moveSpeed;
    public float moveDistance;
    float dir = 1;

    float progress;

    Vector3 originalPosition;
    Vector3 fromPosition;
    Vector3 toPosition;

    [SerializeField] bool selfStart;

    bool isEnable;

    private void Awake()
    {
    }

    private void Start()
    {
        if (selfStart)
        {
            // Local, as FixedUpdate moves the object by its local position.
            originalPosition = this.transform.localPosition;
            // Progress 0.5 is the midpoint of the from-to segment, which is the start position.
            progress = 0.5f;
            float x = Mathf.Cos(Mathf.Deg2Rad * moveAngle) * moveDistance;
            float y = Mathf.Sin(Mathf.Deg2Rad * moveAngle) * moveDistance;
            fromPosition = new Vector3(x, y) + originalPosition;
            // toPosition mirrors fromPosition through originalPosition. With angle 0 and distance
            // 2 from (0,0), from is (2,0) and to is (-2,0).
            toPosition = fromPosition + 2 * (originalPosition - fromPosition);
            SetEnable(true);
        }
    }

    public void SetEnable(bool isEnable)
    {
        this.isEnable = isEnable;
    }
    protected override void OnInit(MapData.PlaceObjectData.PropertyInfo info)
    {
        PropertyWrapper result = JsonUtility.FromJson<PropertyWrapper>(info.content);
        moveAngle = result.GetProperty(GameAttributeKey.MOVE_ANGLE).value + transform.localRotation.eulerAngles.z;
        moveSpeed = result.GetProperty(GameAttributeKey.MOVE_SPEED).value;
        moveDistance = result.GetProperty(GameAttributeKey.MOVE_DISTANCE).value;
        originalPosition = this.transform.localPosition;
        progress = 0.5f;
        float x = Mathf.Cos(Mathf.Deg2Rad * moveAngle) * moveDistance;
        float y = Mathf.Sin(Mathf.Deg2Rad * moveAngle) * moveDistance;
        fromPosition = new Vector3(x, y) + originalPosition;
        toPosition = fromPosition + 2 * (originalPosition - fromPosition);
    }

    void SetDefault()
    {
    }

    void FixedUpdate()
    {
        if(!isEnable)
        {
            return;
        }
        // Progress briefly passes 0 or 1 before it turns, but Vector3.Lerp clamps t, so the object
        // waits at the end of the segment. A full pass from 0 to 1 takes 1/moveSpeed seconds.
        if(progress > 1)
        {
            dir = -1;
        }
        else if(progress < 0)
        {
            dir = 1;
        }
        progress += moveSpeed*dir * Time.fixedDeltaTime;
        transform.localPosition = Vector3.Lerp(fromPosition, toPosition, progress);
    }
}

/*
 * Base for components that take settings from one placed map object's property data: Init first
 * resets the attribute, then lets the subclass parse the info. GameAttributeKey holds the property
 * names that subclasses look up.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Gameplay_Attribute : MonoBehaviour
{
    public string id;

    private void Awake()
    {
        // Starts disabled, so FixedUpdate-style callbacks don't run until a subclass enables the
        // component.
        this.enabled = false;
    }

    public void Init(MapData.PlaceObjectData.PropertyInfo info)
    {
        ResetAttribute();
        OnInit(info);
    }

    public virtual void ResetAttribute()
    { }

    protected virtual void OnInit(MapData.PlaceObjectData.PropertyInfo info)
    { }
}

public class GameAttributeKey
{
    public const string MAX_LIFE = "max_life";
    public const string CUR_LIFE = "cur_life";
    public const string MOVE_ANGLE = "move_angle";
    public const string MOVE_DISTANCE = "move_distance";
    public const string MOVE_SPEED = "move_speed";
    public const string TURN_SPEED = "turn_speed";
    public const string TURN_ANGLE = "turn_angle";
    public const string BALL_SPEED_CHANGE = "ball_speed_change";
    public const string BOUNCE_SPEED = "bounce_speed";
}

// The host's part: what Unity's scene and prefabs hold for a match — the Gameplay object with its
// systems, the field (goal, out-of-line edges, penalty setup, gameplay camera), one pool template per
// map element id with its attributes and colliders, the event banners and the effect templates.
// World units: the field spans x -3.6..3.6 and y -6..6, the goal sits at (0, 5).
using System;
using System.Collections.Generic;
using UnityEngine;

public static class FieldScene
{
    /// <summary>
    /// TeammateRadius sizes the circles of every teammate, the blocked teammate's solid lock, both
    /// enemies and the sheep. BallRadius sizes only the ball. A ball touches a teammate's circle
    /// when the two centres are 0.35 + 0.15 = 0.5 units apart.
    /// </summary>
    const float TeammateRadius = 0.35f, BallRadius = 0.15f;

    /// <summary>
    /// Builds the Gameplay object, its field and pool templates under `parent` (inactive while the
    /// scene is built, so no Awake runs yet), and adds the item effect prefabs to `prefabs`.
    /// </summary>
    public static Gameplay Build(GameObject parent, Dictionary<string, GameObject> prefabs)
    {
        // The Gameplay object is created active. It stays asleep only because `parent` is
        // inactive, so every component added below is configured before its Awake runs.
        var gpObj = Obj(parent, "Gameplay");
        var gp = gpObj.AddComponent<Gameplay>();

        // The camera's object starts inactive and sits at z -10, in front of the sprites that Obj
        // places at z 0.
        var camObj = Obj(gpObj, "Gameplay_Camera", 0, 0, active: false);
        camObj.transform.localPosition = new Vector3(0, 0, -10);
        var cam = camObj.AddComponent<Camera>();
        // A half-height of 6.4 gives 12.8 units of view. That covers y -6..6 plus the 0.3
        // half-thickness of the top and bottom lines, whose outer edges are at ±6.3. At a 9:16
        // aspect such as 720x1280, the width is 12.8 × 9 / 16 = 7.2, which is the field's x span.
        cam.orthographicSize = 6.4f;
        gp.cam = cam;

        var interaction = Obj(gpObj, "Interaction").AddComponent<Gameplay_Interaction>();
        // Set takes name/value pairs and returns its target, so the rule is created, configured
        // and kept in one expression. bounceTimeToStartTimer is passed as an int; the other three
        // values are floats.
        var outRule = Set(Obj(gpObj, "OutRule").AddComponent<GameplayOutRule>(),
            "idleTimeOut", 2f, "bounceTimeOut", 5f, "bounceTimeToStartTimer", 3, "minVelocityCountAsIdle", 0.05f);
        var physics = Obj(gpObj, "Physics").AddComponent<GameplayPhysics>();
        physics.enablePhysic = true;
        physics.physicStepTime = 0.02f;
        physics.timeScale = 1f;
        physics.targetFrameRate = 60;

        // The camera and the out rule must exist before BuildField, because the field keeps the
        // camera and the ball template keeps the rule.
        var field = BuildField(gpObj, cam, outRule);
        // Arguments evaluate left to right, so the event banners and the effects are built after
        // the field.
        Set(gp, "field", field, "interaction", interaction, "eventAnims", BuildEventAnims(gpObj),
            "effects", BuildEffects(gpObj), "outRule", outRule, "physics", physics);

        // Prefabs the effect assets instantiate (fx_power is parented to the ball).
        foreach (var name in new[] { "fx_blizzard", "fx_power", "fx_torch" })
        {
            // The effect prefabs hang inactive under `parent`, not under Gameplay, so they only
            // serve as entries in `prefabs`. A name already in the dictionary is overwritten
            // rather than duplicated.
            var fx = Obj(parent, name, 0, 0, active: false);
            fx.AddComponent<ParticleSystem>();
            prefabs[name] = fx;
        }
        return gp;
    }

    #region Field

    static GameField BuildField(GameObject gpObj, Camera cam, GameplayOutRule outRule)
    {
        var fieldObj = Obj(gpObj, "Field");
        var field = fieldObj.AddComponent<GameField>();
        // Root holds the pooled map elements. Both the pool and the field receive its transform,
        // and the ball template keeps it too.
        var root = Obj(fieldObj, "Root");

        // The always-there parts, shown by SetFieldActive. Root stays active: LoadMap inits pooled
        // elements before it shows the field, and they must have woken by then.
        var background = Obj(fieldObj, "Background");
        background.AddComponent<SpriteRenderer>().sprite = SceneKit.Sprite("field");
        // The goal's trigger box is 2.4 by 0.6 around (0, 5), covering x -1.2..1.2 and y 4.7..5.3.
        var goal = Obj(fieldObj, "Goal", 0, 5);
        goal.AddComponent<SpriteRenderer>().sprite = SceneKit.Sprite("goal");
        Box(goal, 2.4f, 0.6f, true);
        goal.AddComponent<Gameplay_Goal>();
        var lines = Obj(fieldObj, "OutOfLine");
        // Each side bar is 0.6 wide and 13 tall; Left, for example, covers x -3.9..-3.3 and y
        // -6.5..6.5. The top and bottom bars are 7.8 wide (x -3.9..3.9), so the four boxes overlap
        // at the corners and leave no gap for the ball.
        Line(lines, "Left", -3.6f, 0, 0.6f, 13f);
        Line(lines, "Right", 3.6f, 0, 0.6f, 13f);
        Line(lines, "Top", 0, 6f, 7.8f, 0.6f);
        Line(lines, "Bottom", 0, -6f, 7.8f, 0.6f);

        // Penalty: its own shooter and keeper, which no map initialises.
        var penalty = Obj(fieldObj, "Penalty", 0, 0, active: false);
        // The shooter comes from the same helper as the pooled teammates, so it carries the same
        // trigger circle, animator and AutoRotate.
        var shooter = Teammate(Obj(penalty, "Penalty_Teammate", 0, -1), typeof(Gameplay_FirstTeammate), "first_teammate", true);
        // GetComponent finds the AutoRotate only because `rotates` is true above. With false it
        // would return null and the next line would throw.
        var rotate = shooter.GetComponent<Gameplay_Attribute_AutoRotate>();
        rotate.turnSpeed = 60;
        rotate.turnAngle = 60;
        // At y 4.2 the keeper's 0.9 by 0.5 box spans y 3.95..4.45, just below the goal trigger's
        // lower edge at 4.7.
        var keeper = GoalKeeper(Obj(penalty, "Penalty_GoalKeeper", 0, 4.2f));
        var move = keeper.GetComponent<Gameplay_Attribute_Move>();
        move.moveSpeed = 0.5f;
        move.moveDistance = 1f;
        // selfStart and animEnable go through the name-based Set, while moveSpeed and moveDistance
        // are assigned directly.
        Set(move, "selfStart", true);
        Set(keeper, "animEnable", true);

        // The next line replaces the whole position set here and moves the marker to z -10, the
        // gameplay camera's depth. The field gets this transform with orthoSize 4 for the penalty
        // view, and playMode_orthoSize 6.4 with (0, 0, -10) for play.
        var camPenalty = Obj(fieldObj, "PenaltyCamPos", 0, 2.5f);
        camPenalty.transform.localPosition = new Vector3(0, 2.5f, -10);

        var pool = new MultipleElementPool();
        Set(pool, "root", root.transform, "templates", BuildTemplates(Obj(fieldObj, "Templates"), root.transform, outRule));
        // `objects` lists the background, the goal and the out lines; neither the penalty group
        // nor Root is in it.
        Set(field, "pool", pool, "root", root.transform, "cam", cam,
            "playMode_orthoSize", 6.4f, "playMode_CamPos", new Vector3(0, 0, -10),
            "penalty", penalty, "orthoSize", 4f, "camNewTransform", camPenalty.transform,
            "objects", new[] { background, goal, lines });
        return field;
    }

    /// <summary>
    /// Each out line is its own child of `lines`, centred at (x, y), with a w by h trigger box and
    /// a Gameplay_OutOfLine.
    /// </summary>
    static void Line(GameObject lines, string name, float x, float y, float w, float h)
    {
        var line = Obj(lines, name, x, y);
        Box(line, w, h, true);
        line.AddComponent<Gameplay_OutOfLine>();
    }

    #endregion

    #region Pool templates

    /// <summary>
    /// Templates enter the list in the order they are built, one per id. Each template object is
    /// created inactive under `holder`, so the template itself does not wake.
    /// </summary>
    static List<MultipleElementPool.Template> BuildTemplates(GameObject holder, Transform root, GameplayOutRule outRule)
    {
        var list = new List<MultipleElementPool.Template>();
        // The template object's name defaults to its id; only the breakable wall passes a
        // different name.
        GameObject Template(string id, string name = null)
        {
            var go = Obj(holder, name ?? id, 0, 0, active: false);
            list.Add(new MultipleElementPool.Template { id = id, prefab = go });
            return go;
        }

        // Teammates: a trigger circle on the element itself (the ball looks for BallInteraction there).
        Teammate(Template("first_teammate"), typeof(Gameplay_FirstTeammate), "first_teammate", true);
        Teammate(Template("rotate_teammate"), typeof(Gameplay_RotateTeammate), "rotate_teammate", true);
        var moving = Teammate(Template("moving_teammate"), typeof(Gameplay_MovingTeammate), "moving_teammate", true);
        // The moving teammate's autoMove is a Move attribute on the same object, with id "move".
        Set(moving, "autoMove", Attr<Gameplay_Attribute_Move>(moving.gameObject, "move"));

        var blocked = Teammate(Template("blocked_teammate"), typeof(Gameplay_BlockedTeammate), "blocked_teammate", true);
        var lockObj = Obj(blocked.gameObject, "obj_lock");
        // Life reads the object's name, so the lock sprites are "blocked_teammate_0" to
        // "blocked_teammate_2", and disableOnDie is false here.
        var life = Life(blocked.gameObject, lockObj.AddComponent<SpriteRenderer>(), false);
        // The lock is solid until its life runs out; then the trigger circle catches the ball.
        var lockedCol = Circle(blocked.gameObject, TeammateRadius, false);
        // Two CircleCollider2D now sit on the object: the trigger from Teammate first and
        // lockedCol second. GetComponent here returns the trigger.
        var unlockedCol = blocked.GetComponent<CircleCollider2D>();
        Set(blocked, "life", life, "obj_lock", lockObj, "obj_normal", Obj(blocked.gameObject, "obj_normal"),
            "lockedCol", lockedCol, "unlockedCol", unlockedCol, "lockedAnim", lockObj.AddComponent<Animator>());
        ((Gameplay_BlockedTeammate)blocked).animKeys = new[] { "lock_low", "lock_half", "lock_full" };

        // With rotates false there is no AutoRotate, so the ball anchor sits straight on the
        // passing teammate, at the same 0.3 offset as tf_receivePosition.
        var passing = Teammate(Template("passing_teammate"), typeof(Gameplay_PassingTeammate), "passing_teammate", false);
        Set(passing, "target", Obj(passing.gameObject, "target", 0, 0, active: false).transform,
            "tf_receivePosition", Obj(passing.gameObject, "tf_receivePosition", 0, 0.3f).transform,
            "retargetTime", 1f, "ballPassSpeed", 8f, "timing", 0.5f);

        // Enemies, walls and bumpers: solid colliders so OnCollisionEnter2D reaches them.
        var staticEnemy = Element<Gameplay_StaticEnemy>(Template("static_enemy"), "static_enemy");
        // Anim adds the animator on a child named "anim", not on the enemy itself.
        Set(staticEnemy, "anim", Anim(staticEnemy.gameObject, "anim"));
        // This circle is solid, unlike the teammates' triggers, so the ball collides with the
        // enemy instead of passing through.
        Circle(staticEnemy.gameObject, TeammateRadius, false);
        Attr<Gameplay_Attribute_BounceModify>(staticEnemy.gameObject, "bounce_modify");

        var movingEnemy = Element<Gameplay_MovingEnemy>(Template("moving_enemy"), "moving_enemy");
        Set(movingEnemy, "anim", Anim(movingEnemy.gameObject, "anim"),
            "mover", Attr<Gameplay_Attribute_Move>(movingEnemy.gameObject, "move"));
        Circle(movingEnemy.gameObject, TeammateRadius, false);
        Attr<Gameplay_Attribute_BallSpeedChange>(movingEnemy.gameObject, "ball_speed_change");

        // The pooled goalkeeper has the same forms and box as the penalty keeper. It keeps the
        // Move attribute's own settings, without selfStart or animEnable set.
        GoalKeeper(Template("goalkeeper"));

        var electric = Element<Gameplay_Electric>(Template("electric"), "electric");
        electric.gameObject.AddComponent<SpriteRenderer>().sprite = SceneKit.Sprite("electric");
        // Electric, sheep and ball_plus use trigger circles, so the ball overlaps them rather than
        // colliding.
        Circle(electric.gameObject, 0.3f, true);

        var sheep = Element<Gameplay_Sheep>(Template("sheep"), "sheep");
        sheep.effect = "ef_sheep";
        sheep.gameObject.AddComponent<SpriteRenderer>().sprite = SceneKit.Sprite("sheep");
        Circle(sheep.gameObject, TeammateRadius, true);

        var ballPlus = Element<Gameplay_BallPlus>(Template("ball_plus"), "ball_plus");
        ballPlus.gameObject.AddComponent<SpriteRenderer>().sprite = SceneKit.Sprite("ball_plus");
        Circle(ballPlus.gameObject, 0.3f, true);
        Attr<Gameplay_Attribute_DelayTime>(ballPlus.gameObject, "delay_time");

        // The bomb carries a body so that it meets the walls it rolls into.
        var bomb = Element<Gameplay_RollingBomb>(Template("rolling_bomb"), "rolling_bomb");
        // The area is a Rect at (0, 0), 2.4 wide and 2 high.
        bomb.areaOfEffect = new Rect(0, 0, 2.4f, 2f);
        bomb.gameObject.AddComponent<SpriteRenderer>().sprite = SceneKit.Sprite("rolling_bomb");
        bomb.gameObject.AddComponent<Rigidbody2D>();
        Circle(bomb.gameObject, 0.3f, false);
        // Nothing else enables the bomb's Move, so it starts itself.
        Set(Attr<Gameplay_Attribute_Move>(bomb.gameObject, "move"), "selfStart", true);

        // The bumper is a plain Gameplay_Element. What it does to the ball comes from the
        // BallBounce attribute on a solid 0.4 circle.
        var bumper = Element<Gameplay_Element>(Template("bumper"), "bumper");
        bumper.gameObject.AddComponent<SpriteRenderer>().sprite = SceneKit.Sprite("bumper");
        Circle(bumper.gameObject, 0.4f, false);
        Attr<Gameplay_Attribute_BallBounce>(bumper.gameObject, "ball_bounce");

        var bar = Element<Gameplay_Element>(Template("rotating_bar"), "rotating_bar");
        // The sprite and the 1.6 by 0.2 solid box live on "bar" under "rotator". CircleRotate
        // receives the rotator, so whatever it does to that transform carries the sprite and the
        // box with it.
        var rotator = Obj(bar.gameObject, "rotator");
        var barPart = Obj(rotator, "bar");
        barPart.AddComponent<SpriteRenderer>().sprite = SceneKit.Sprite("rotating_bar");
        Box(barPart, 1.6f, 0.2f, false);
        Set(Attr<Gameplay_Attribute_CircleRotate>(bar.gameObject, "circle_rotate"), "rotatorTf", rotator.transform);

        // RollingBomb breaks what it finds by the name "Breakable".
        var wall = Element<Gameplay_Element>(Template("breakable_wall", "Breakable_Wall"), "breakable_wall");
        Box(wall.gameObject, 1f, 0.4f, false);
        Life(wall.gameObject, wall.gameObject.AddComponent<SpriteRenderer>(), true);

        // The ball has no children: Effect_Item_Power takes the ball's first child for its own.
        var ball = Element<Gameplay_Ball>(Template("ball"), "ball");
        // The ball's solid 0.15 circle is kept as col2D, next to the body added on the same
        // object.
        var ballCol = Circle(ball.gameObject, BallRadius, false);
        ball.sr = ball.gameObject.AddComponent<SpriteRenderer>();
        ball.sr.sprite = SceneKit.Sprite("ball");
        // The ball gets the same Root transform the pool uses.
        ball.root = root;
        ball.ballSpeed = 7f;
        ball.ballDamage = 1f;
        ball.ballOrder = 5;
        // rule is the same GameplayOutRule instance the Gameplay object holds.
        Set(ball, "rigid2D", ball.gameObject.AddComponent<Rigidbody2D>(), "col2D", ballCol, "rule", outRule);
        return list;
    }

    /// <summary>
    /// A teammate on `go`: trigger circle, animator, and (if it rotates) an AutoRotate whose rotator
    /// child holds the ball anchor; the anchor sits in front so a shot clears the shooter's circle.
    /// </summary>
    static Gameplay_Teammate Teammate(GameObject go, Type type, string id, bool rotates)
    {
        // `type` must derive from Gameplay_Teammate, or the cast throws InvalidCastException.
        var t = (Gameplay_Teammate)go.AddComponent(type);
        t.id = id;
        t.isEnable = true;
        // This trigger circle is the first collider on the object; the blocked teammate's
        // unlockedCol lookup depends on that order.
        Circle(go, TeammateRadius, true);
        Set(t, "anim", Anim(go, "anim"));
        // Without rotation, the ball anchor goes straight onto the teammate.
        var anchorParent = go;
        if (rotates)
        {
            var rotate = Attr<Gameplay_Attribute_AutoRotate>(go, "auto_rotate");
            // The rotator is a child of the teammate, handed to AutoRotate, and becomes the
            // anchor's parent, so the anchor follows whatever is done to the rotator.
            anchorParent = Obj(go, "rotator");
            rotate.rotator = anchorParent.transform;
            Set(t, "autoRotate", rotate, "timing", 0.5f);
        }
        // The anchor sits 0.3 along its parent's local y; under a rotator, that direction turns
        // with it.
        t.ballAnchor = Obj(anchorParent, "ballAnchor", 0, 0.3f).transform;
        return t;
    }

    /// <summary>A goalkeeper with its three forms (normal, sheep, electric) and a solid box.</summary>
    static Gameplay_GoalKeeper GoalKeeper(GameObject go)
    {
        var keeper = Element<Gameplay_GoalKeeper>(go, "goalkeeper");
        Box(go, 0.9f, 0.5f, false);
        // This list collects name/value pairs for one Set call at the end: four per form plus
        // mover and electricAtt. That makes 3 × 4 + 4 = 16 entries, setting eight fields.
        var forms = new List<object>();
        foreach (var form in new[] { "normal", "sheep", "electric" })
        {
            // Each form object is named after its field, for example "sheepObj", and only the
            // normal form starts active.
            var obj = Obj(go, form + "Obj", 0, 0, active: form == "normal");
            var anim = obj.AddComponent<Animator>();
            obj.AddComponent<MeshRenderer>().sharedMaterial = new Material();
            forms.AddRange(new object[] { form + "Obj", obj, form + "Anim", anim });
            // The keeper's own anim field is the normal form's animator.
            if (form == "normal") Set(keeper, "anim", anim);
        }
        forms.AddRange(new object[] { "mover", Attr<Gameplay_Attribute_Move>(go, "move"),
            "electricAtt", Attr<Gameplay_Attribute_Electric>(go, "electric") });
        Set(keeper, forms.ToArray());
        return keeper;
    }

    static Gameplay_Attribute_Life Life(GameObject go, SpriteRenderer sr, bool disableOnDie)
    {
        var life = Attr<Gameplay_Attribute_Life>(go, "life");
        life.sr = sr;
        // The name is read now, so `go` must already carry its final name. For example,
        // "Breakable_Wall" gives "Breakable_Wall_0", "Breakable_Wall_1" and "Breakable_Wall_2".
        life.sprites = new[] { SceneKit.Sprite(go.name + "_0"), SceneKit.Sprite(go.name + "_1"), SceneKit.Sprite(go.name + "_2") };
        life.disableOnDie = disableOnDie;
        return life;
    }

    #endregion

    #region Event animations and effects

    static GameplayEventAnims BuildEventAnims(GameObject gpObj)
    {
        var holder = SceneKit.Child(gpObj, "EventAnims");
        var anims = holder.AddComponent<GameplayEventAnims>();
        // Banners that play while timeScale is 0 count real time.
        var types = new[] { typeof(Gameplay_EventAnim_MatchStart), typeof(Gameplay_EventAnim_Goal), typeof(Gameplay_EventAnim_Fail),
            typeof(Gameplay_EventAnim_Penalty), typeof(Gameplay_EventAnim_Result), typeof(Gameplay_EventAnim_Resume),
            typeof(Gameplay_EventAnim_GetItem), typeof(Gameplay_EventAnim_ShowEffect) };
        var events = new Gameplay_EventAnimBase[types.Length];
        for (int i = 0; i < types.Length; i++)
        {
            // Each banner is named from its type; for example, Gameplay_EventAnim_Goal becomes
            // "Event_Goal".
            var go = SceneKit.Child(holder, types[i].Name.Replace("Gameplay_EventAnim_", "Event_"));
            // The banner is deactivated before any component is added, so it stays asleep until
            // something shows it.
            go.SetActive(false);
            go.AddComponent<Animator>();
            events[i] = (Gameplay_EventAnimBase)go.AddComponent(types[i]);
            // Three of the eight banners use unscaled time; the other five follow timeScale.
            bool unscaled = types[i] == typeof(Gameplay_EventAnim_Resume) || types[i] == typeof(Gameplay_EventAnim_ShowEffect)
                || types[i] == typeof(Gameplay_EventAnim_GetItem);
            // Every banner plays the same "show" key, and Fill runs only after these fields are
            // set.
            Set(events[i], "animKey", "show", "useUnscaledTime", unscaled);
            SceneKit.Fill(events[i]);
        }
        // The events array keeps the order of `types`.
        Set(anims, "events", events);
        return anims;
    }

    static GameplayEffects BuildEffects(GameObject gpObj)
    {
        var holder = Obj(gpObj, "Effects");
        var effects = holder.AddComponent<GameplayEffects>();
        // The template ids carry no prefix, while their objects are named "fx_" plus the id, for
        // example "fx_firework". These are separate from the fx_blizzard, fx_power and fx_torch
        // prefabs that Build puts in `prefabs`.
        var ids = new[] { "firework", "ball_elec_explode", "boom_explode" };
        effects.templates = new GameplayEffects.EffectTemplate[ids.Length];
        for (int i = 0; i < ids.Length; i++)
        {
            var go = Obj(holder, "fx_" + ids[i], 0, 0, active: false);
            // Each effect template gets its own particle system and a one-second lifeTime.
            Set(go.AddComponent<GameplayEffectParticle>(), "particle", go.AddComponent<ParticleSystem>(), "lifeTime", 1f);
            effects.templates[i] = new GameplayEffects.EffectTemplate { id = ids[i], obj = go };
        }
        return effects;
    }

    #endregion

    #region Helpers

    static GameObject Obj(GameObject parent, string name, float x = 0, float y = 0, bool active = true)
    {
        var go = new GameObject(name);
        // Passing false keeps the local transform, so the position below is relative to the
        // parent, with z 0.
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        // SetActive runs last, so an inactive object is still fully parented and placed.
        go.SetActive(active);
        return go;
    }

    static T Element<T>(GameObject go, string id) where T : Gameplay_Element
    {
        // While the scene root is inactive, the id is in place before the component's Awake runs;
        // Attr below works the same way.
        var e = go.AddComponent<T>();
        e.id = id;
        return e;
    }

    static T Attr<T>(GameObject go, string id) where T : Gameplay_Attribute
    {
        var a = go.AddComponent<T>();
        a.id = id;
        return a;
    }

    /// <summary>
    /// The animator goes on a new active child named `name`, not on `parent`.
    /// </summary>
    static Animator Anim(GameObject parent, string name) => Obj(parent, name).AddComponent<Animator>();

    static CircleCollider2D Circle(GameObject go, float radius, bool trigger)
    {
        var c = go.AddComponent<CircleCollider2D>();
        c.radius = radius;
        // trigger true gives an overlap-only collider; false gives a solid one that the ball
        // collides with.
        c.isTrigger = trigger;
        return c;
    }

    static BoxCollider2D Box(GameObject go, float w, float h, bool trigger)
    {
        var c = go.AddComponent<BoxCollider2D>();
        c.size = new Vector2(w, h);
        c.isTrigger = trigger;
        return c;
    }

    /// <summary>Sets several serialized fields by name: Set(target, "a", 1, "b", x).</summary>
    static T Set<T>(T target, params object[] pairs)
    {
        // Pairs are read two at a time, name then value. An odd count throws
        // IndexOutOfRangeException on the missing value, and a name that is not a string throws
        // InvalidCastException.
        for (int i = 0; i < pairs.Length; i += 2) SceneKit.Set(target, (string)pairs[i], pairs[i + 1]);
        return target;
    }

    #endregion
}

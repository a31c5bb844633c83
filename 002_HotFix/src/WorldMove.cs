/*
 * Moves the world map position each scene update, in one of two ways. It either eases toward a
 * scroll target requested through WorldTrigger, or it glides with decaying inertia after a drag.
 * Init(_World) must run first, because Move calls back into the stored world. Both paths end in
 * Move, which clamps the position to the area bounds and then redraws the world. A new scroll
 * target calls Freeze, which cancels any glide in progress.
 */
using UnityEngine;

public class WorldMove : HelperBase
{
    private _World myWorld;

    /// <summary>
    /// 滑行时间
    /// </summary>
    private const float slideTime = 1.2f;

    // Const
    private const float P_SIZE = 0.001f;
    private Vector2 move_target;
    private Vector2 inertia_speed;
    private bool move_to;
    private bool inertia_state;
    private float inertia_ts;

    private int max_x, max_y, min_x, min_y;
    /// <summary>
    /// Used until the first ScrollToPos replaces it with WorldTrigger's value.
    /// </summary>
    private float _scrollTime = 0.5f;

    public GameObject gameObject { get; private set; }

    private void Init()
    {
        move_to = false;
        // The target is unused while move_to is false.
        move_target.Set(1.0f, 1.0f);
    }

    private void InitInertiaState()
    {
        inertia_state = false;
        inertia_ts = Time.time;
        inertia_speed = Vector2.zero;
    }

    public bool HasInertia()
    {
        return inertia_state;
    }

    public void Freeze()
    {
        inertia_state = false;
        move_to = false;
    }

    /// <summary>
    /// 检查是否处于惯性状态
    /// </summary>
    /// <returns></returns>
    public bool CheckInertia()
    {
        return inertia_state;
    }

    /// <summary>
    /// 设置惯性状态
    /// </summary>
    /// <param name="state"></param>
    /// <param name="speedx"></param>
    /// <param name="speedy"></param>
    public void SetInertiaState(bool state, float speedx, float speedy)
    {
        inertia_state = state;
        inertia_speed.Set(speedx, speedy);
        inertia_ts = Time.time;
    }

    private void ScrollToPos(float mapx, float mapy)
    {
        Freeze();
        Vector2 pos = WorldPosition.Inst.PositionV2();
        // Finds the centre of the 100-unit block that holds the current position. For x 130:
        // ceil(1.3) is 2, and (2 - 1) * 100 + 50.5 gives 150.5. A target is accepted only if it
        // lies within 49.5 of that centre on both axes. Otherwise nothing moves, though Freeze has
        // already stopped any motion.
        float nowX = (Mathf.Ceil(pos.x / 100.0f) - 1) * 100.0f + 50.5f;
        float nowY = (Mathf.Ceil(pos.y / 100.0f) - 1) * 100.0f + 50.5f;

        if (Mathf.Abs(mapx - nowX) <= 49.5f && Mathf.Abs(mapy - nowY) <= 49.5f)
        {
            move_target.x = mapx;
            move_target.y = mapy;
            move_to = true;
        }

        // Refreshed even when the target was rejected.
        _scrollTime = WorldTrigger.Inst.GetScrollTime();
    }

    /// <summary>
    /// 世界地图更新 
    /// </summary>
    public void Update()
    {
        if (WorldTrigger.Inst.HasNextTargetPos_scroll())
        {
            Vector2 _v2 =
                WorldPosition.PlanetId_to_WorldPos_V2(
                    WorldTrigger.Inst.GetNextTargetPos_scroll()); // World View
            ScrollToPos(_v2[0], _v2[1]);
        }

        float dx = 0;
        float dy = 0;

        if (move_to)
        {
            float deltaTime = Time.deltaTime;
            float my_x = WorldPosition.Inst.GetX();
            float my_y = WorldPosition.Inst.GetY();
            float diff_x = move_target.x - my_x;
            float diff_y = move_target.y - my_y;
            if (Mathf.Abs(diff_x) < P_SIZE && Mathf.Abs(diff_y) < P_SIZE)
            {
                move_to = false;
            }
            else
            {
                // Each frame covers deltaTime / _scrollTime of the remaining gap, so the motion
                // eases out. At 60 fps with 0.5 s, that is about 3.3% per frame. The clamps stop
                // overshoot when a long frame pushes the factor past 1.
                dx = (move_target.x - my_x) * (deltaTime / _scrollTime);
                dy = (move_target.y - my_y) * (deltaTime / _scrollTime);
                if (Mathf.Abs(dx) > Mathf.Abs(diff_x))
                    dx = diff_x;
                if (Mathf.Abs(dy) > Mathf.Abs(diff_y))
                    dy = diff_y;
            }
        }
        else if (inertia_state) // inertia
        {
            // The step shrinks linearly to zero over slideTime. At 0.6 s it is half the stored
            // speed. The minus sign keeps the drag direction, because the touch handler stores the
            // same diff it negated while dragging.
            float delta = Time.time - inertia_ts;

            if (delta < slideTime)
            {
                // 线性
                dx = -inertia_speed.x * (1.0f - delta / slideTime);
                dy = -inertia_speed.y * (1.0f - delta / slideTime);
            }
            else
            {
                inertia_state = false;
            }
        }

        if (dx != 0 || dy != 0)
        {
            Move(dx, dy);
        }
    }

    public void Move(float dx, float dy)
    {
        // The bounds are re-read on each move and kept in fields. With min_x 0 and max_x 100, a
        // start of 99.8 plus a step of 0.5 clamps to 100.
        WorldPosition.Inst.GetAreaMaxMin(out max_x, out max_y, out min_x, out min_y);
        Vector2 pos = WorldPosition.Inst.PositionV2();

        float desX = pos.x + dx;
        float desY = pos.y + dy;
        desX = Mathf.Clamp(desX, min_x, max_x);
        desY = Mathf.Clamp(desY, min_y, max_y);

        WorldPosition.Inst.SetPosition(desX, desY);
        // Runs after SetPosition so the redraw uses the new position.
        myWorld.MoveWorld();
    }
    
    public void Init(_World world)
    {
        myWorld = world;
        gameObject = myWorld.gameObject;
        Init();
        InitInertiaState();
    }
    
    public override void SceneUpdate()
    {
        Update();
    }

    public override bool IsSceneUpdateWork => true;
}

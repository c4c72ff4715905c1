/*
 * Holds a sprite's position and rotation and applies them to its transform lazily. Setters mark
 * the data dirty, and the Tick-driven Update copies the position and the (rotX, rotY, 0) angles to
 * the transform once, broadcasting a hero-move event for the hero. FaceTo computes the yaw toward
 * a point either instantly or by a smoothed step, and RefreshRotationSpeed scales that smoothing
 * by move speed.
 */
using UnityEngine;
using Stopwatch = System.Diagnostics.Stopwatch;

public class SpacialComp3D : SpriteComp
{
    /// 移动速度通用基数
    public static float BASE_MOVE_SPEED = 4.8f;

    bool _isFlying = false;
    bool ignoreY;
    bool _isJump = false;
    bool _isRotationX = false;

    private Vector3 _worldPosi;
    private float worldPosY;
    private float _rotY;
    private float _rotX;
    //朝向旋转速度;
    public float rotationSpeed = 6.0f; //暂时控制Y轴
    private float realRotationSpeed = 6;

    bool isDirty = true;

    public Vector3 inWorldMeshPos = Vector3.zero;
    float _spriteHeight = -1;

    public SpacialComp3D()
    {
    }

    public override void OnAdded()
    {
        Tick.AddUpdate(Update);
    }

    public override void OnRemoved()
    {
        Tick.RemoveUpdate(Update);
    }

    public bool isFlying ///是否空中
    {
        set
        {
            _isFlying = value;
            isDirty = true;
        }
        get { return _isFlying; }
    }

    //雾气精灵的高度值特殊处理  true表示描述状态位Y轴  false描述XZ轴
    public bool mIgnoreY
    {
        get { return ignoreY; }
        // This setter leaves isDirty untouched, so the change alone triggers no transform update.
        set { ignoreY = value; }
    }

    public bool IsJump ///是否跳跃
    {
        set
        {
            _isJump = value;
            isDirty = true;
        }
        get { return _isJump; }
    }

    public bool IsRotationX ///是否沿着X轴
    {
        set
        {
            _isRotationX = value;
            isDirty = true;
        }
        get { return _isRotationX; }
    }

    /*
    *根据精灵的移动速度,刷新角色转身速度
    */
    public void RefreshRotationSpeed(float moveSpeed)
    {
        // Scales turn speed by move speed relative to 4.8: with rotationSpeed 6, a move speed of
        // 9.6 gives 12. realRotationSpeed stays 6 until the first call.
        realRotationSpeed = rotationSpeed * moveSpeed / BASE_MOVE_SPEED;
    }

    public void UpdatePosInTriangle(Vector3 p)
    {
        inWorldMeshPos.Set(p.x, p.y, p.z);
    }

    public float spriteHeight
    {
        set
        {
            _spriteHeight = value;
        }
        get
        {
            // -1 marks an unset height, which reads as 1.5.
            if (_spriteHeight == -1)
                return 1.5f;
            return _spriteHeight;
        }
    }

    public Vector3 worldPosi
    {
        set
        {
            // Also syncs inWorldMeshPos, so setting a position replaces any earlier
            // UpdatePosInTriangle value.
            inWorldMeshPos.Set(value.x, value.y, value.z);
            _worldPosi = value;
            isDirty = true;
        }
        get { return _worldPosi; }
    }

    public Vector2 gridPosiV2
    {
        // The int casts truncate toward zero, so x 3.7 and z -1.2 give (3, -1).
        get { return new Vector2((int)_worldPosi.x, (int)_worldPosi.z); }
    }

    public float rotY
    {
        set
        {
            _rotY = value;
            isDirty = true;
        }
        get { return _rotY; }
    }

    public float rotX
    {
        set
        {
            _rotX = value;
            isDirty = true;
        }
        get { return _rotX; }
    }



    private Vector3 rotV3 = Vector3.zero;
    void Update()
    {
        if (isDirty && cachedTrm != null)
        {
            cachedTrm.position = _worldPosi;
            worldPosY = _worldPosi.y;

            rotV3.Set(rotX, _rotY, 0);
            cachedTrm.eulerAngles = rotV3;

            // master must be a TBaseSprite3D, or this cast throws InvalidCastException.
            if (((Eldara.Game.Sprite.TBaseSprite3D)master).isHero)
                EventCenter.Broadcast(EGameEvent.eGameEvent_HeroMove, cachedTrm.position);
            isDirty = false;
        }
    }

    /// <summary>
    ///  英雄朝向Y轴
    /// </summary>
    /// <param name="aimPosi">朝向的位置</param>
    /// <param name="needLerp">朝向是否是过渡的 相对位移较小的战斗移动</param>
    public void FaceTo(Vector3 aimPosi, bool needLerp = false)
    {
        var dist = aimPosi - worldPosi;
        // Flattening to the horizontal plane means a target straight above or below gives a zero
        // vector; that skips rotation but still marks the data dirty.
        dist.y = 0;
        dist = dist.normalized;
        if (dist != Vector3.zero)
        {
            if (needLerp)
            {
                // Slerp clamps t to [0, 1], so a large speed times deltaTime turns fully. Only
                // _rotY is set here, and the next Update applies it.
                Quaternion v = Quaternion.Slerp(cachedTrm.rotation, Quaternion.LookRotation(dist), realRotationSpeed * Time.deltaTime);
                _rotY = v.eulerAngles.y;
            }
            else
            {
                Quaternion v = Quaternion.LookRotation(dist);
                _rotY = v.eulerAngles.y;
                // The immediate path also writes the transform now with x set to 0; the next
                // Update reapplies rotX.
                cachedTrm.eulerAngles = new Vector3(0, _rotY);
            }
        }
        isDirty = true;
    }

    public bool CompareDir(Vector3 dir)
    {
        // Unity's Vector3 == treats nearly equal vectors as equal, so tiny differences still
        // match.
        if (dir == cachedTrm.forward)
        {
            return true;
        }
        return false;
    }


}

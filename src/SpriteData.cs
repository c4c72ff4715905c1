/*
 * One sprite's data: id, type, model path, spawn position, speed and state flags, taken from and
 * returned to ScriptPool.
 */
using UnityEngine;

public class SpriteData : BaseScriptPool
{
    public ulong spriteId;
    public SpriteType Type;
    public string name;
    public string AvatarPath;
    public Vector3 SpritePos;
    public float speed;
    public bool IsDie;
    public bool IsMoveing;
    public string ProplevelJsonDataId;

    public override void Clear()
    {
        spriteId = 0;
        Type = SpriteType.role;
        name = null;
        AvatarPath = null;
        SpritePos = Vector3.zero;
        speed = 0;
        IsDie = false;
        IsMoveing = false;
        ProplevelJsonDataId = null;
    }

    public override void RecoveryScriptPool()
    {
        ScriptPool<SpriteData>.RecoveryObject(this);
    }
}

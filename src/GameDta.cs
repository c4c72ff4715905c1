/*
 * The state of the current run: start and end positions, cash picked up, drunk value, riding,
 * revive and tutorial step, plus the loading flags. Each read of spriteId gives a new id.
 */
using UnityEngine;

public class GameDta : Singleton<GameDta>
{
    private ulong lastSpriteId = 0;

    public bool heroInitOk;
    public bool sceneInitOk;
    public bool IsStart;
    public Vector3 heroStartPos;
    public Vector3 heroEndPos;
    /// <summary>
    /// 本局获得的钞票
    /// </summary>
    public int EveryGameChaopiao;
    /// <summary>
    /// 醉酒度
    /// </summary>
    public float Drunk;
    public float DrunkOffsetX;
    public bool isDrinkState;
    /// <summary>
    /// 是否在骑车
    /// </summary>
    public bool isChe;
    /// <summary>
    /// 本局是否已经复活过
    /// </summary>
    public bool isResurrection;
    public XinshouYindaoEnum xinshouYindaoEnum;
    /// <summary>
    /// 完全倾斜时人物左右偏移的距离(约两个道)
    /// </summary>
    public float dieDistanceX = 1.6f;

    public ulong spriteId
    {
        get { return ++lastSpriteId; }
    }

    /// <summary>
    /// 跑动中才能左右控制
    /// </summary>
    public bool isMoveX
    {
        get { return IsStart; }
    }

    public bool IsLoadingOk()
    {
        return heroInitOk && sceneInitOk;
    }

    /// <summary>
    /// isNew: 新的一局; 否则是复活
    /// </summary>
    public void Init(bool isNew)
    {
        isChe = false;
        isDrinkState = false;
        if (isNew)
        {
            EveryGameChaopiao = 0;
            Drunk = 0;
            isResurrection = false;
            if (GameUtils.GetPlayerPrefsInt("xinshouYindao") == 0)
            {
                xinshouYindaoEnum = XinshouYindaoEnum.OpenXinshouyindaoUi_1;
            }
            else
            {
                xinshouYindaoEnum = XinshouYindaoEnum.wancheng;
            }
        }
    }
}

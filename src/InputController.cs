/*
 * Turns the hero's forward speed into a per-frame move. Once Init registers Update with Tick, each
 * call made while input is enabled sends the hero a z step of speed divided by frameRate; speed 30
 * at frameRate 60, for example, gives 0.5. OnHandleInput(false) stops this and makes the hero
 * stand.
 */
using UnityEngine;
using Eldara.Game.Sprite;

public class InputController : Singleton<InputController>
{
    private bool m_IsCanHandleInput;

    private Vector3 m_Move = Vector3.zero;

    private bool m_IsAnyKey;

    private THero hero = Singleton<SpritesManager3D>.instance.hero as THero;

    private float jiasuduX;

    public void Init()
    {
        // Removing first keeps a single registration if Init runs twice.
        Tick.RemoveUpdate(Update);
        Tick.AddUpdate(Update);
    }

    public void OnHandleInput(bool bo)
    {
        m_IsCanHandleInput = bo;
        if (!bo)
        {
            OnSpriteStand();
        }
    }

    /// <summary>
    /// 是否处于左右移动状态。如果处于禁止上下两个角色移动的状态
    /// </summary>
    public bool GetHandleInput()
    {
        return m_IsCanHandleInput;
    }

    private float GetAxis(string name)
    {
        return Input.GetAxis(name);
    }

    void Update()
    {
        if (m_IsCanHandleInput)
        {
            float x = GetAxis("Horizontal");
            float y = GetAxis("Vertical");

            // Only z is ever set, so the x and y of the move stay zero.
            m_Move.z =Singleton<PlayerGameInfo>.instance.Data.speed / Singleton<GameConfig>.instance.frameRate;
            OnSendSpriteMove(m_Move);
        }
    }

    private void OnSendSpriteMove(Vector3 Move)
    {
        THero _hero = Singleton<SpritesManager3D>.instance.hero as THero;
        if (_hero != null && _hero.Data.IsDie == false)
        {
            // While the saved xinshouYindao value is 0 and the step is Huaping_2, a zero move is
            // sent instead.
            if(GameUtils.GetPlayerPrefsInt("xinshouYindao")==0 && Singleton<GameDta>.instance.xinshouYindaoEnum == XinshouYindaoEnum.Huaping_2)
            {
                Move = Vector3.zero;
            }
            // The move reaches the hero only when ceshi.isMove is true.
            if(ceshi.isMove)
            {
                _hero.OnDirectionMove(Move,Vector3.zero,Vector3.zero);
            }
            
        }
    }

    private void OnSpriteStand()
    {
        THero _hero = Singleton<SpritesManager3D>.instance.hero as THero;
        if (_hero != null)
        {
            _hero.Stand(true);
        }
    }
}

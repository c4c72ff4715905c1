/*
 * Movement state that sets the run animation and blend parameters from the physics controller's
 * rotation ratio. On each tick it writes the sprite's position from a stored move vector. Entry
 * reads pooled parameters, and exit clears the moving flag and, through the base Exit, recycles
 * those parameters.
 */
using UnityEngine;
using Eldara.Game.Sprite;


namespace Eldara.Game.State
{
    public class MoveToDirState : TBaseState
    {
        public class EnterParams : BaseScriptPool
        {
            public Vector3 Move { get; private set; }

            public Vector3 StartPos { get; private set; }

            public Vector3 TargetPos { get; private set; }

            public override bool Init(object[] objs)
            {
                return true;
            }

            public void Init(Vector3 move, Vector3 start_pos, Vector3 target_pos)
            {
                Move = move;
                StartPos = start_pos;
                TargetPos = target_pos;
            }

            public override void Clear()
            {
                Move = Vector3.zero;
                StartPos = Vector3.zero;
                TargetPos = Vector3.zero;
            }

            public override void RecoveryScriptPool()
            {
                ScriptPool<EnterParams>.RecoveryObject(this);
            }
        }

        private Vector3 move;
        private EnterParams ep;

        public MoveToDirState() : base((int)EStateTypeV3.MOVE)
        {
        }

        public override void Enter(object info = null)
        {
            // info must be an EnterParams: any other value gives null, and ep.Move then throws
            // NullReferenceException.
            ep = info as EnterParams;
           
            this.Init(ep.Move, ep.StartPos,ep.TargetPos);
        }
       /// <summary>
       /// Reapplies the setup with new vectors without going through the machine, and does nothing
       /// when no sprite is bound.
       /// </summary>
       public void OnResetEnter(Vector3 _Move,Vector3 _startPos,Vector3 _targetPos)
        {
            if (this.sprite == null)
            {
                return;
            }

            this.Init(_Move, _startPos, _targetPos);
        }

        private void Init(Vector3 _move, Vector3 _startPos, Vector3 targetPos)
        {
            move = _move;
            if (Singleton<GameDta>.instance.isDrinkState)
            {
                SpriteActionManager.instance.SetAnimtionInfo(this.sprite, "Base", 2);
            }
            else
            {
                SpriteActionManager.instance.SetAnimtionInfo(this.sprite, "Base", 1);
            }
            // The ratio r is halved first. When |r| is above 0.3, BlendTreeY turns negative, so
            // 0.35 gives -0.35 while 0.2 gives 0.2. BlendTreeX then gets r clamped to [-0.4, 0.4],
            // so -0.5 becomes -0.4.
            float rotationRatio = PhysicalController.instance.RotationRatio() * 0.5f;
            if (Mathf.Abs(rotationRatio) > 0.3)
            {
                this.sprite.anim.SetFloat("BlendTreeY", -Mathf.Abs(rotationRatio), 1);
            }
            else
            {
                 this.sprite.anim.SetFloat("BlendTreeY", Mathf.Abs(rotationRatio), 1);
            }
                
            if (rotationRatio > 0.4f)
            {
                rotationRatio = 0.4f; 
            }
            else if (rotationRatio < -0.4f)
            {
                rotationRatio = -0.4f;
            }

            this.sprite.anim.SetFloat("BlendTreeX", rotationRatio, 1);

            this.sprite.Data.IsMoveing = true;
        }

        public override void Exit(int nextStateID, object exit_info = null)
        {
            if (this.sprite != null && this.sprite.Data != null)
            {
                this.sprite.Data.IsMoveing = false;
            }

            base.Exit(nextStateID);
        }

        public override void Update()
        {
            if (ceshi.isOffsetX)
            {
                // Overrides the x offset on each tick from the current rotation ratio, scaled by
                // dieDistanceX.
                move.x = PhysicalController.instance.RotationRatio() * Singleton<GameDta>.instance.dieDistanceX;
                
            }

            // x and y are set absolutely from move, while z accumulates: move (1, 0, 0.2) at z 5
            // gives (1, 0, 5.2). The setter marks SpacialComp3D dirty so the transform follows.
            Vector3 posi = move;
            posi.z += this.sprite.spacial.worldPosi.z;
            this.sprite.spacial.worldPosi = posi;
        }

        public override void Clear()
        {
            base.Clear();
            // Runs from Exit through the base class, so ep is valid only between Enter and Exit.
            if (ep != null)
            {
                ep.RecoveryScriptPool();
                ep = null;
            }

        }
        public override void RecoveryScriptPool()
        {
            ScriptPool<MoveToDirState>.RecoveryObject(this);
        }
    }
}

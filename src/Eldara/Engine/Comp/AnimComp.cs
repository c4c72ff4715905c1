/*
 * The sprite's animation component: it holds the body's TOneAnimator and passes parameter
 * changes to it.
 */
namespace Eldara.Engine.Comp
{
    public class AnimComp : SpriteComp
    {
        public TOneAnimator bodyTAnimator;

        /// <summary>
        /// The TOneAnimator is created only when none is set yet, so an animator assigned before
        /// the component is added is kept.
        /// </summary>
        public override void OnAdded()
        {
            if (bodyTAnimator == null)
            {
                bodyTAnimator = new TOneAnimator();
            }
        }

        /// <summary>
        /// The animator is cleared but the instance stays set, so a later OnAdded reuses it instead
        /// of making a new one.
        /// </summary>
        public override void OnRemoved()
        {
            bodyTAnimator.Clear();
        }

        public void SetInteger(string param, int value, float weight = 1f)
        {
            bodyTAnimator.SetInteger(param, value);
        }

        public void SetFloat(string param, float value, float weight = 1f)
        {
            bodyTAnimator.SetFloat(param, value);
        }

        public float GetValueByFloat(string param)
        {
            return bodyTAnimator.GetFloat(param);
        }
    }
}

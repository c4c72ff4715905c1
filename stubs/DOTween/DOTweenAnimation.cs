// A small replacement for DOTween's DOTweenAnimation component: in Awake it builds its own short tween on its
// transform (a scale punch that swells by a fifth and returns to its scale), paused and kept after it ends, so
// `tween.Restart()` plays it again. No inspector settings, no other animation types.
using UnityEngine;

namespace DG.Tweening
{
    public class DOTweenAnimation : MonoBehaviour
    {
        public Tween tween;

        void Awake()
        {
            Transform tr = transform;
            Vector3 baseScale = tr.localScale;
            float phase = 0f;
            var t = DOTween.To(() => phase, v =>
            {
                phase = v;
                tr.localScale = baseScale * (1f + 0.2f * Mathf.Sin(v * Mathf.PI));
            }, 1f, 0.3f);
            t.autoKill = false;
            t.target = tr;
            t.Pause();
            tween = t;
        }

        void OnDestroy()
        {
            tween.Kill();
        }
    }
}

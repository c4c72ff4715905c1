/*
 * Component that lazily creates a SpriteGORoot bound to the container's GameObject and clears its
 * body and weapon when removed.
 */
using UnityEngine;

public class SpriteGORootComp : SpriteComp
{
    public SpriteGORoot goRoot;

    public SpriteGORootComp()
    {

    }

    public override void OnAdded()
    {
        // Created once; later OnAdded calls, such as after pooling, reuse it.
        if (goRoot == null)
        {
            this.goRoot = new SpriteGORoot(this);
            this.goRoot.root = this.cachedTrm.gameObject;
        }

    }

    public override void OnRemoved()
    {
        if (goRoot != null)
        {
            goRoot.ClearAll();
        }

    }
}

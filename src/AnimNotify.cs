/*
 * Sits on the model's animator object; its animation events (footsteps) call OnAnimAction, which
 * hands the event's index to the registered callback.
 */
using UnityEngine;

public class AnimNotify : MonoBehaviour
{
    private Action<int> animActionCallBack;

    public void SetAnimActionCallBack(Action<int> callback)
    {
        animActionCallBack = callback;
    }

    public void OnAnimAction(int index)
    {
        if (animActionCallBack != null)
        {
            animActionCallBack(index);
        }
    }
}

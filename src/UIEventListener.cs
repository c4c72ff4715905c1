/*
 * Put on a UI object to turn its pointer and drag events into delegates: onDown when pressed,
 * onClick when released over it, onDrag while dragged and onEndDrag when the drag ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIEventListener : MonoBehaviour, IPointerDownHandler, IPointerClickHandler, IDragHandler, IEndDragHandler
{
    public delegate void VoidDelegate1(GameObject go, PointerEventData eventData, object parameter);

    public VoidDelegate1 onDown;
    public VoidDelegate1 onClick;
    public VoidDelegate1 onDrag;
    public VoidDelegate1 onEndDrag;
    public object parameter;

    public static UIEventListener GetPointer(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UIEventListener>();
        }
        return listener;
    }

    public static UIEventListener GetDrag(GameObject go)
    {
        return GetPointer(go);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (onDown != null) onDown(gameObject, eventData, parameter);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null) onClick(gameObject, eventData, parameter);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (onDrag != null) onDrag(gameObject, eventData, parameter);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (onEndDrag != null) onEndDrag(gameObject, eventData, parameter);
    }
}

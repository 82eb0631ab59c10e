/*
 * Passes pointer clicks on its object to onPointerClick listeners, so controls without onClick can
 * react to clicks.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class PointerClickTrigger : MonoBehaviour, IPointerClickHandler
{
    public EventTrigger.TriggerEvent onPointerClick;

    public void OnPointerClick(PointerEventData eventData)
    {
        onPointerClick.Invoke(eventData);
    }
}

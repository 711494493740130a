/*
 * Invokes the inspector-bound OnPress the moment a pointer goes down on this object, before
 * release, unlike a Button click.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class FacebookButtonPressHandler : MonoBehaviour, IPointerDownHandler
{
    [Serializable]
    public class ButtonPressEvent : UnityEngine.Events.UnityEvent { }

    public ButtonPressEvent OnPress = new ButtonPressEvent();

    public void OnPointerDown(PointerEventData eventData)
    {
        OnPress.Invoke();
    }
}

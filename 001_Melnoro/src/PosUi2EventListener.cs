/*
 * Passes each pointer click to a callback given through Init; when the callback returns true, the
 * click is marked used and this GameObject destroyed.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System;

 public class PosUi2EventListener : MonoBehaviour, IPointerClickHandler
{
    Func<bool> CheckClick;

    public void Init(Func<bool> checkClick)
    {
        CheckClick = checkClick;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Until Init is called, CheckClick is null and clicks are ignored.
        if(CheckClick != null && CheckClick())
        {
            eventData.Use();
            Destroy(gameObject);
        }
    }
}

/*
 * Receives pointer-down events on this object, and its handler body is empty.
 */
using UnityEngine.EventSystems;

using UnityEngine;

public class NativeAdClickHandler : MonoBehaviour, IPointerDownHandler
{
    public void OnPointerDown(PointerEventData eventData){
    }
}

/*
 * Plays menu sounds for the sibling Selectable: a selection haptic and a sound on press, and a
 * sound on release that can be turned off per instance. Both are skipped while the control is not
 * interactable or the object is inactive.
 */
using GarnoNo;
using GarnoNo.Haptic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// plays press sounds and haptic feedback for a selectable control
[RequireComponent(typeof(Selectable))]
public class ButtonPressSoundHandler : RGMonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	private Selectable _selectable;

	[SerializeField] private bool playPointerUpSound = true;

	private Selectable selectable
	{
		get
		{
			// Looks up the component once and reuses the cached reference.
			return _selectable ?? (_selectable = GetComponent<Selectable>());
		}
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		if (selectable.interactable && gameObject.activeInHierarchy)
		{
			iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.SelectionChange);
			SoundManager.PlaySound(AudioTypes.MenuButtonDown);
		}
	}

	public void OnPointerUp(PointerEventData eventData)
	{
		if (selectable.interactable && gameObject.activeInHierarchy && playPointerUpSound)
		{
			SoundManager.PlaySound(AudioTypes.MenuButtonUp);
		}
	}
}

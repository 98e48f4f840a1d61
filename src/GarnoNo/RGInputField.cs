/*
 * Input field that hides its placeholder while it is selected and shows it again on deselect, each
 * time after the base InputField handling has run.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GarnoNo
{
    public class RGInputField : InputField
    {
        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);

            HandleOnSelect();
        }

        private void HandleOnSelect()
        {
            // A field without a placeholder is left as it is.
            if (this.placeholder != null)
            {
                this.placeholder.enabled = false;
            }
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            base.OnDeselect(eventData);

            HandleOnDeselect();
        }

        private void HandleOnDeselect()
        {
            if (this.placeholder != null)
            {
                this.placeholder.enabled = true;
            }
        }
    }
}

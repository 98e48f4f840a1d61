/*
 * Base popup whose Close notifies the OnClose listener and returns pooled children to the
 * ObjectPooler. It then deactivates and destroys the popup's GameObject. A positive delay defers
 * all of this through a coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace GarnoNo.Popup
{
    public class PopupBase : RGMonoBehaviour
    {
        public UnityAction<PopupBase> OnClose;
        
        public virtual void Close(float delay = 0f)
        {
            // Zero or negative delay closes at once.
            if (delay > 0) StartCoroutine(DelayedClose(delay));
            else
            {
                if (OnClose != null) OnClose(this);

                // Pooled children are reparented under the pooler and deactivated before Destroy,
                // so they are not destroyed along with the popup.
                PoolableObject[] childs = transform.GetComponentsInChildren<PoolableObject>();

                foreach (var poolable in childs)
                {
                    poolable.transform.SetParent(ObjectPooler.Instance.transform);
                    poolable.Deactivate();
                }

                gameObject.SetActive(false);
                Destroy(gameObject);
            }
        }

        private IEnumerator DelayedClose(float delay)
        {
            yield return new WaitForSeconds(delay);
            Close(0.0f);
        }
    }
}

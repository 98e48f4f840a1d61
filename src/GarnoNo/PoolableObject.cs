/*
 * Base for pooled objects: Activate enables the GameObject before calling Init, and Deactivate
 * calls CleanUp first, then reparents under ObjectPooler.Instance and disables it.
 */
namespace GarnoNo
{
    public abstract class PoolableObject : RGMonoBehaviour
    {
        public void Activate()
        {
            this.gameObject.SetActive(true);
            Init();
        }

        public void Deactivate()
        {
            CleanUp();
            this.transform.SetParent(ObjectPooler.Instance.transform);
            this.gameObject.SetActive(false);
        }

        public abstract void Init();
        public abstract void CleanUp();
    }
}

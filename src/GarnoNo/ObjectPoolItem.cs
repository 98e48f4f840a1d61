namespace GarnoNo
{
    /// <summary>
    /// One pooled prefab: AmountToPool copies are made up front, and ShouldExpand lets the pool add
    /// more when all of them are in use.
    /// </summary>
    [System.Serializable]
    public class ObjectPoolItem
    {
        public PoolableObject ObjectToPool;
        public int AmountToPool;
        public bool ShouldExpand;
    }
}

using UnityEngine;

using DG.Tweening;


/// <summary>
/// Holds the index label for this point and a flag that marks it as a sort changer.
/// </summary>
public class PointCollider : MonoBehaviour
{
    public PointIndexText PointIndex;

    public bool IsSortChanger;
}

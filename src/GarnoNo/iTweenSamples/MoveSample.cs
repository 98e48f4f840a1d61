/*
 * On start, tweens this object by 2 on x. It ping-pongs back and forth with an easeInOutExpo curve
 * after a 0.1 second delay.
 */
using UnityEngine;

namespace GarnoNo.iTweenSamples
{
    public class MoveSample : MonoBehaviour
    {
        void Start()
        {
            //add a ping pong moveby:
            iTween.MoveBy(transform.gameObject,
                iTween.Hash("x", 2, "easeType", "easeInOutExpo", "loopType", "pingPong", "delay", .1));
        }
    }
}

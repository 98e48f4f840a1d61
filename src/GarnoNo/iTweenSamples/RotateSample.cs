/*
 * On start, rotates this object by .25 on x. It ping-pongs with an easeInOutBack curve after a 0.4
 * second delay.
 */
using UnityEngine;

namespace GarnoNo.iTweenSamples
{
    public class RotateSample : MonoBehaviour
    {
        void Start()
        {
            //add a ping pong rotateBy: 
            iTween.RotateBy(transform.gameObject,
                iTween.Hash("x", .25, "easeType", "easeInOutBack", "loopType", "pingPong", "delay", .4));
        }
    }
}

using UnityEngine;

namespace GarnoNo
{
    /// <summary>
    /// Keeps the camera still until StartFollowing, then trails the target, keeping the offset it
    /// had at that moment.
    /// </summary>
    public class Camera2DFollow : MonoBehaviour
    {
        [SerializeField]
        private Transform target;

        [SerializeField]
        private float damping = 0.15f;

        private Vector3 offset;
        private Vector3 velocity;
        private bool isFollowing;

        public void StartFollowing()
        {
            if (target == null)
            {
                return;
            }

            offset = transform.position - target.position;
            velocity = Vector3.zero;
            isFollowing = true;
        }

        private void LateUpdate()
        {
            if (!isFollowing || target == null)
            {
                return;
            }

            var goal = target.position + offset;
            transform.position = Vector3.SmoothDamp(transform.position, goal, ref velocity, damping);
        }
    }
}

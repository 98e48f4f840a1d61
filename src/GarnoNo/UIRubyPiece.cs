/*
 * Runs a burst animation for a pooled ruby sprite. StartAnimation drops the sprite at a random
 * spot, size and tilt, then kicks it with a random force and spin. FixedUpdate returns it to the
 * pool once it falls below local y -640.
 */
using UnityEngine;
using GarnoNo;

namespace GarnoNo
{
    public class UIRubyPiece : PoolableObject
    {
        public override void CleanUp()
        {
        }

        public override void Init()
        {
        }

        // Use this for initialization
        void Start()
        {
        }

        // deactivate when offscreen
        void FixedUpdate()
        {
            if (transform.localPosition.y < -640)
            {
                Deactivate();
            }
        }

        public void StartAnimation()
        {
            // start from random -x, x , -y, y
            transform.localPosition = new Vector3(Random.Range(-300, 300), Random.Range(-300, 200), 0);
            float scale = Random.Range(0.5f, 1f);
            transform.localScale = new Vector3(scale, scale, 0);
            // rotate randomly
            transform.rotation = Quaternion.Euler(0, 0, Random.Range(-45f, 45f));
            // add random force
            int x = Random.Range(0, 200) * (Random.Range(0, 2) == 1 ? 1 : -1);
            int y = Random.Range(50, 600);
            rigidbody2d.AddForce(new Vector2(x, y));
            rigidbody2d.angularVelocity = Random.Range(-100, 100);
        }
    }
}

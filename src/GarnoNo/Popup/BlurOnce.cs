/*
 * Freezes the view behind a popup. On enable it hides the RawImage and waits. It then renders the
 * listed cameras into one half-size texture, runs the material over it, and copies the result into
 * a Texture2D shown by the image. Afterwards it turns those cameras off, and OnDisable turns them
 * back on.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace GarnoNo.Popup
{
    public class BlurOnce : MonoBehaviour
    {
        [SerializeField] private List<Camera> cameraList;
        [SerializeField] private RawImage image;
        [SerializeField] private Material material;

        /// <summary>
        /// Yield instructions are created once and reused on each enable.
        /// </summary>
        private WaitForSeconds waitTime = new WaitForSeconds(0.1f);
        private WaitForEndOfFrame frameEnd = new WaitForEndOfFrame();

        public void OnEnable()
        {
            image.enabled = false;
            StartCoroutine(TakeScreenShot());
        }

        protected IEnumerator TakeScreenShot()
        {
            yield return waitTime;
            // Waiting for end of frame lets the cameras render into the target after the frame's
            // own rendering.
            yield return frameEnd;

            // Half resolution, truncated: a 1920x1080 screen gives a 960x540 target.
            int screenHeight = (int) (Screen.height * 0.5f);
            int screenWidth = (int) (Screen.width * 0.5f);

            RenderTexture target = RenderTexture.GetTemporary(screenWidth, screenHeight, 24);
            target.MarkRestoreExpected();

            // Ascending depth, so cameras with higher depth draw over those below, matching normal
            // on-screen order.
            cameraList = cameraList.OrderBy(p => p.depth).ToList();

            foreach (var camera in cameraList)
            {
                camera.targetTexture = target;
                camera.Render();
            }

            // A null source runs the material over the target. Blit leaves the target as the
            // active render texture, which is what ReadPixels copies from.
            Graphics.Blit(null, target, material);
            Texture2D screenshot = new Texture2D(screenWidth, screenHeight, TextureFormat.RGB24, false);
            screenshot.ReadPixels(new Rect(0, 0, screenWidth, screenHeight), 0, 0);
            screenshot.Apply();

            // Frees the screenshot from a previous enable before it is replaced.
            Destroy(image.texture);
            image.texture = screenshot;
            image.enabled = true;

            foreach (var camera in cameraList)
            {
                camera.targetTexture = null;
                // The cameras stay off while the blurred still stands in for them.
                camera.enabled = false;
            }

            RenderTexture.active = null; // added to avoid errors 
            RenderTexture.ReleaseTemporary(target);
        }

        private void OnDisable()
        {
            foreach (var camera in cameraList)
            {
                // Cameras may have been destroyed meanwhile, so null entries are skipped.
                if (camera != null) camera.enabled = true;
            }
        }
    }
}

/*
 * Base MonoBehaviour with cached component getters and iTween scale helpers. Each getter calls
 * GetComponent on first access and reuses the stored result afterwards; particleSystem and
 * rectTransform use new to hide inherited members of the same name. ScaleIn and ScaleOut name
 * their tweens so that each can stop the other before starting, and they take their easing from
 * scaleInEase and scaleOutEase.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GarnoNo
{
    public class RGMonoBehaviour : MonoBehaviour
    {
        private Rigidbody2D _rigidbody2d;
        private Rigidbody _rigidbody;
        private SpriteRenderer _spriteRenderer;
        private MeshRenderer _meshRenderer;
        private MeshFilter _meshFilter;
        private TrailRenderer _trailRenderer;
        private ParticleSystem _particleSystem;
        private Animator _animator;
        private Image _image;
        private RectTransform _rectTransform;

        protected Rigidbody2D rigidbody2d { get { return _rigidbody2d ?? (_rigidbody2d = GetComponent<Rigidbody2D>()); } }
        protected Rigidbody rigidbody { get { return _rigidbody ?? (_rigidbody = GetComponent<Rigidbody>()); } }
        protected SpriteRenderer spriteRenderer { get { return _spriteRenderer ?? (_spriteRenderer = GetComponent<SpriteRenderer>()); } }
        protected MeshRenderer meshRenderer { get { return _meshRenderer ?? (_meshRenderer = GetComponent<MeshRenderer>()); } }
        protected MeshFilter meshFilter { get { return _meshFilter ?? (_meshFilter = GetComponent<MeshFilter>()); } }
        protected TrailRenderer trailRenderer { get { return _trailRenderer ?? (_trailRenderer = GetComponent<TrailRenderer>()); } }
        protected new ParticleSystem particleSystem { get { return _particleSystem ?? (_particleSystem = GetComponent<ParticleSystem>()); } }
        protected Animator animator { get { return _animator ?? (_animator = GetComponent<Animator>()); } }
        protected Image image { get { return _image ?? (_image = GetComponent<Image>()); } }
        new public RectTransform rectTransform {
            get { return _rectTransform ?? (_rectTransform = GetComponent<RectTransform>());}
        }

        /// <summary>
        /// Subclasses set these to pick the easing; ScaleIn and ScaleOut pass them to ScaleTo
        /// unchanged.
        /// </summary>
        protected iTween.EaseType scaleInEase;
        protected iTween.EaseType scaleOutEase;

        public void ScaleIn(float time)
        {
            ScaleIn(time, Vector3.one);
        }

        public void ScaleIn(float time, Vector3 scale)
        {
            // Stopping the opposite tween by name keeps a ScaleIn and a ScaleOut from running on
            // the object at once.
            iTween.StopByName(gameObject, "ScaleOut");
            iTween.ScaleTo(gameObject, iTween.Hash("name", "ScaleIn", "scale", scale, "time", time, "easetype", scaleInEase));
        }

        public void ScaleOut(float time)
        {
            iTween.StopByName(gameObject, "ScaleIn");
            // Scales to zero; the one-argument ScaleIn targets Vector3.one.
            iTween.ScaleTo(gameObject, iTween.Hash("name", "ScaleOut", "scale", Vector3.zero, "time", time, "easetype", scaleOutEase));
        }
    }
}

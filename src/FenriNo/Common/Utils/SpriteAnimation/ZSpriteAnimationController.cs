using System.Collections.Generic;
using UnityEngine;

namespace FenriNo.Common.Utils.SpriteAnimation
{
    /// <summary>
    /// Plays a loop of sprites on the object's sprite renderer. frameOffset shifts the loop, so
    /// that objects that start together do not move in step.
    /// </summary>
    public class ZSpriteAnimationController : MonoBehaviour
    {
        [SerializeField]
        private List<Sprite> _frames = new List<Sprite>();

        [SerializeField]
        private float _framesPerSecond = 12f;

        private SpriteRenderer _spriteRenderer;

        public int frameOffset { get; set; }

        public int currentFrame
        {
            get
            {
                return _frames.Count > 0 ? ((int)(Time.time * _framesPerSecond) + frameOffset) % _frames.Count : 0;
            }
        }

        private void Update()
        {
            if (_frames.Count > 0)
            {
                if (_spriteRenderer == null)
                {
                    _spriteRenderer = GetComponent<SpriteRenderer>();
                }
                if (_spriteRenderer != null)
                {
                    _spriteRenderer.sprite = _frames[currentFrame];
                }
            }
        }
    }
}

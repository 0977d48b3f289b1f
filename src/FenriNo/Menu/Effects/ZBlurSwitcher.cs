/*
 * Fades a BlurOptimized component on the same GameObject up to maxBlurSize or down to minBlurSize,
 * one step per frame. Enable requests are counted, so blur fades out only after every EnableBlur
 * has been matched by a DisableBlur. Each switch stops any running fade before it starts the next.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityStandardAssets.ImageEffects;

namespace FenriNo.Menu.Effects
{
	public class ZBlurSwitcher : MonoBehaviour 
	{
	    public float blurSpeed = 3f;
	    public float maxBlurSize = 2.4f;

        /// <summary>
        /// Number of outstanding EnableBlur calls; never goes below zero.
        /// </summary>
        private int _enableCallsCount;
	    private BlurOptimized _blurEffect;
	    /// <summary>
	    /// Looks up the component on first use and caches it.
	    /// </summary>
	    private BlurOptimized blurEffect
        {
	        get
	        {
	            if (_blurEffect == null)
	            {
	                _blurEffect = GetComponent<BlurOptimized>();
                }
                
                return _blurEffect;
	        }
	    }

        public float minBlurSize;
        
	    private static ZBlurSwitcher _current;

        public void EnableBlur()
	    {
	        // Only the first request starts a fade-in; nested ones just raise the count.
	        if (_enableCallsCount == 0)
	        {
	            StopAllCoroutines();
	            StartCoroutine(CoBlur(true));
	        }
	        
	        _enableCallsCount++;
	    }
	    
	    public void DisableBlur()
        {
            // Clamped at zero, so an extra DisableBlur leaves the count at 0 and starts the
            // fade-out again.
            _enableCallsCount = Math.Max(_enableCallsCount - 1, 0);
            
            if (_enableCallsCount == 0)
            {
                StopAllCoroutines();
                StartCoroutine(CoBlur(false));
            }
        }
	    
        /// <summary>
        /// With blurSpeed 3 and 0.02 s frames each step adds 0.06, so going from 0 to 2.4 takes 40
        /// frames. The size is then set to the exact end value, and the component is turned off
        /// only once a fade-out has finished.
        /// </summary>
        private IEnumerator CoBlur(bool enableBlur)
	    {
            if (enableBlur)
	        {
	            blurEffect.enabled = true;
	            
	            while (blurEffect.blurSize < maxBlurSize)
	            {
	                blurEffect.blurSize += blurSpeed * Time.deltaTime;
	                yield return null;
	            }
	            
                blurEffect.blurSize = maxBlurSize;
                yield break;
	        }

            while (blurEffect.blurSize > minBlurSize)
            {
                blurEffect.blurSize -= blurSpeed * Time.deltaTime;
                yield return null;
            }
                
            blurEffect.blurSize = minBlurSize;
            blurEffect.enabled = false;
	    }
	}
}

/*
 * Boot-time loader that waits briefly, additively loads the main scene, and then starts the
 * initialization manager's init coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using FenriNo.Common.Managers;
using JalriNor.Global;
using JalriNor.Skeleton;

namespace FenriNo.AppLogic.Loading
{
	public class ZLoadingManager : MonoBehaviour
	{
		private void Start()
		{
			StartCoroutine(CoLoadNextScene());
		}
		
		#region SubClass Methods

		private IEnumerator CoLoadNextScene()
		{
			// This waits two frames' worth of time at the current frame time, about 0.033 s at 60
			// fps.
			yield return new WaitForSeconds(2.0f * UnityEngine.Time.deltaTime);

			// Additive mode keeps the current scene loaded, and yielding the operation waits until
			// loading finishes.
			yield return SceneManager.LoadSceneAsync("scene/scene_main", LoadSceneMode.Additive);

			// The coroutine is started on the manager, so it runs on that object rather than this
			// one.
			ZNewGlob<ZInitializeManager>.instance.StartCoroutine(ZNewGlob<ZInitializeManager>.instance.CoInit(0.0f));
		}

		#endregion
	}
}

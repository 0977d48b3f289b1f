// Part of the engine stand-in: the frame loop that the engine would run. A host (the example program, a test)
// calls Step/Run/RunUntil; each frame starts new scripts, calls FixedUpdate (once per fixed step passed) and Update,
// advances coroutines, calls LateUpdate, runs end-of-frame coroutines and carries out the destroys that are due.
// Time follows this loop's clock.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
	public static class EngineLoop
	{
		public const float FrameSeconds = 1f / 60f;

		// When true, a frame takes at least FrameSeconds of wall time (so answers from other threads can arrive);
		// when false the clock advances by exactly FrameSeconds per frame.
		public static bool paced = true;

		static readonly List<GameObject> _gameObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
		static readonly List<(Object obj, double at)> _pendingDestroys = new List<(Object, double)>();
		static readonly Stopwatch _wall = Stopwatch.StartNew();
		static double _lastFrameWall;

		internal static double _time;
		internal static double _unscaledTime;
		internal static double _realtime;
		internal static float _deltaTime;
		internal static float _unscaledDeltaTime;
		internal static int _frameCount;
		internal static float _timeScale = 1f;
		static double _fixedAccumulator;

		public static int frameCount
		{
			get { return _frameCount; }
		}

		// Runs one frame.
		public static void Step()
		{
			AdvanceClock();
			_frameCount++;

			// Start for scripts that have not had it; those created by a Start get theirs in this frame too.
			for (int pass = 0; pass < 10; pass++)
			{
				MonoBehaviour[] toStart = _behaviours.Where(mb => !mb._started && mb._awoken && mb.isActiveAndEnabled).ToArray();
				if (toStart.Length == 0)
					break;
				foreach (MonoBehaviour mb in toStart)
				{
					if (mb._started || !mb.isActiveAndEnabled)
						continue;
					mb._started = true;
					Messages.Call(mb, "Start");
				}
			}

			// FixedUpdate once per fixed step (Time.fixedDeltaTime) of the loop's clock that has passed.
			_fixedAccumulator += _deltaTime;
			while (_fixedAccumulator >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
			{
				_fixedAccumulator -= Time.fixedDeltaTime;
				CallAll("FixedUpdate");
			}

			CallAll("Update");
			Coroutines.Tick(false);
			CallAll("LateUpdate");
			Coroutines.Tick(true);
			DestroyDue();
		}

		public static void Run(int frames)
		{
			for (int i = 0; i < frames; i++)
				Step();
		}

		// Steps until done() holds (checked before each frame and after the last); returns whether it held.
		public static bool RunUntil(Func<bool> done, int maxFrames)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (done())
					return true;
				Step();
			}
			return done();
		}

		// Destroys every object and clears the stand-in's static state (clock, prefs cache, resources cache, input, URLs).
		public static void Reset()
		{
			// An object made while others are torn down (a singleton asked for in an OnDestroy) goes too.
			for (int pass = 0; pass < 100 && _gameObjects.Any(g => !g._destroyed); pass++)
			{
				foreach (GameObject go in _gameObjects.Where(g => g.transform.parent == null && !g._destroyed).ToArray())
					Lifecycle.Destroy(go);
			}
			_gameObjects.Clear();
			_behaviours.Clear();
			_pendingDestroys.Clear();
			Coroutines.Clear();
			_time = _unscaledTime = _realtime = 0;
			_deltaTime = _unscaledDeltaTime = 0;
			_frameCount = 0;
			_timeScale = 1f;
			_fixedAccumulator = 0;
			_lastFrameWall = _wall.Elapsed.TotalSeconds;
			_realtimeBase = _lastFrameWall;
			PlayerPrefs.ResetCache();
			Resources.ResetCache();
			Application.ResetState();
			Input.ResetState();
			Screen.ResetState();
			SceneManagement.SceneManager.ResetState();
		}

		static double _realtimeBase;

		// Wall time since the start (or the last Reset) when paced; else the loop's own clock.
		internal static double Realtime
		{
			get { return paced ? _wall.Elapsed.TotalSeconds - _realtimeBase : _realtime; }
		}

		static void AdvanceClock()
		{
			double dt;
			if (_frameCount == 0)
				_lastFrameWall = _wall.Elapsed.TotalSeconds - FrameSeconds;
			if (paced)
			{
				double now = _wall.Elapsed.TotalSeconds;
				double wait = _lastFrameWall + FrameSeconds - now;
				if (wait > 0)
				{
					Thread.Sleep(TimeSpan.FromSeconds(wait));
					now = _wall.Elapsed.TotalSeconds;
				}
				dt = now - _lastFrameWall;
				_lastFrameWall = now;
				_realtime = now - _realtimeBase;
			}
			else
			{
				dt = FrameSeconds;
				_lastFrameWall = _wall.Elapsed.TotalSeconds;
				_realtime += dt;
			}
			_unscaledDeltaTime = (float)dt;
			_unscaledTime += dt;
			_deltaTime = (float)Math.Min(dt, Time.maximumDeltaTime) * _timeScale;
			_time += _deltaTime;
		}

		static void CallAll(string message)
		{
			foreach (MonoBehaviour mb in _behaviours.ToArray())
			{
				if (mb._started && mb.isActiveAndEnabled && Messages.Has(mb, message))
					Messages.Call(mb, message);
			}
		}

		#region objects

		internal static void Register(GameObject go)
		{
			_gameObjects.Add(go);
		}

		internal static void Unregister(GameObject go)
		{
			_gameObjects.Remove(go);
		}

		internal static void Register(MonoBehaviour mb)
		{
			_behaviours.Add(mb);
		}

		internal static void Unregister(MonoBehaviour mb)
		{
			_behaviours.Remove(mb);
		}

		internal static IEnumerable<GameObject> AllGameObjects()
		{
			return _gameObjects.ToArray();
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			if (_pendingDestroys.Any(p => ReferenceEquals(p.obj, obj) && p.at <= _time + delay))
				return;
			_pendingDestroys.Add((obj, _time + Math.Max(0f, delay)));
		}

		internal static void DestroyNow(Object obj)
		{
			Lifecycle.Destroy(obj);
		}

		static void DestroyDue()
		{
			for (int pass = 0; pass < 100; pass++)
			{
				var due = _pendingDestroys.Where(p => p.at <= _time).ToList();
				if (due.Count == 0)
					return;
				_pendingDestroys.RemoveAll(p => p.at <= _time);
				foreach (var p in due)
				{
					if (!p.obj._destroyed)
						Lifecycle.Destroy(p.obj);
				}
			}
		}

		// Loading a scene alone destroys the root objects not kept by DontDestroyOnLoad.
		internal static void UnloadSceneObjects()
		{
			foreach (GameObject go in _gameObjects.Where(g => g.transform.parent == null && !g._dontDestroyOnLoad).ToArray())
				Lifecycle.Destroy(go);
		}

		#endregion
	}
}

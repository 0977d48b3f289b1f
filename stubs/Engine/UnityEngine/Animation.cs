// Stand-in for UnityEngine.Animator and UnityEngine.ParticleSystem: nothing is animated or emitted. The animator
// keeps its parameters and triggers; the particle system keeps the particles set on it and whether it plays.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1f;
		public bool applyRootMotion { get; set; }

		public bool isInitialized
		{
			get { return isActiveAndEnabled; }
		}

		T Get<T>(string name)
		{
			return _parameters.TryGetValue(name, out object v) && v is T t ? t : default(T);
		}

		public void SetInteger(string name, int value) { _parameters[name] = value; }
		public int GetInteger(string name) { return Get<int>(name); }
		public void SetFloat(string name, float value) { _parameters[name] = value; }
		public float GetFloat(string name) { return Get<float>(name); }
		public void SetBool(string name, bool value) { _parameters[name] = value; }
		public bool GetBool(string name) { return Get<bool>(name); }

		// A trigger stays set until reset (no state machine consumes it).
		public void SetTrigger(string name) { _parameters[name] = true; }
		public void ResetTrigger(string name) { _parameters.Remove(name); }

		public string playedState { get; private set; }

		public void Play(string stateName)
		{
			playedState = stateName;
		}

		public void Play(string stateName, int layer, float normalizedTime = 0f)
		{
			playedState = stateName;
		}
	}

	public sealed class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
			public Vector3 velocity { get; set; }
			public float remainingLifetime { get; set; }
			public float startLifetime { get; set; }
			public Color32 startColor { get; set; }
			public float startSize { get; set; }
		}

		public struct MainModule
		{
			readonly ParticleSystem _system;

			internal MainModule(ParticleSystem system)
			{
				_system = system;
			}

			public int maxParticles
			{
				get { return _system._maxParticles; }
				set { _system._maxParticles = value; }
			}

			public bool loop
			{
				get { return _system._loop; }
				set { _system._loop = value; }
			}

			public float duration
			{
				get { return _system._duration; }
				set { _system._duration = value; }
			}
		}

		Particle[] _particles = new Particle[0];
		internal int _maxParticles = 1000;
		internal bool _loop = true;
		internal float _duration = 5f;
		bool _playing;

		public MainModule main
		{
			get { return new MainModule(this); }
		}

		public bool isPlaying
		{
			get { return _playing && gameObject.activeInHierarchy; }
		}

		public bool isStopped
		{
			get { return !_playing; }
		}

		public int particleCount
		{
			get { return _particles.Length; }
		}

		public void Play(bool withChildren = true)
		{
			_playing = true;
			if (withChildren)
				ForChildren(p => p.Play(false));
		}

		public void Stop(bool withChildren = true)
		{
			_playing = false;
			if (withChildren)
				ForChildren(p => p.Stop(false));
		}

		public void Clear(bool withChildren = true)
		{
			_particles = new Particle[0];
			if (withChildren)
				ForChildren(p => p.Clear(false));
		}

		void ForChildren(System.Action<ParticleSystem> action)
		{
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
			{
				if (p != this)
					action(p);
			}
		}

		public int GetParticles(Particle[] particles)
		{
			int n = System.Math.Min(particles.Length, _particles.Length);
			System.Array.Copy(_particles, particles, n);
			return n;
		}

		public void SetParticles(Particle[] particles, int size)
		{
			int n = System.Math.Min(System.Math.Min(size, particles.Length), _maxParticles);
			_particles = new Particle[n];
			System.Array.Copy(particles, _particles, n);
		}

		public void SetParticles(Particle[] particles)
		{
			SetParticles(particles, particles.Length);
		}
	}
}

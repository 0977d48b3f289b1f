// Stand-in for UnityEngine.Animator and UnityEngine.ParticleSystem: nothing is animated or emitted. The animator
// keeps its parameters (a trigger stays set, as no state machine consumes it); the particle system keeps the
// particles set on it and whether it plays.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> _parameters = new Dictionary<string, object>();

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
		public void SetBool(string name, bool value) { _parameters[name] = value; }
		public bool GetBool(string name) { return Get<bool>(name); }
		public void SetTrigger(string name) { _parameters[name] = true; }
	}

	public sealed class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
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
		}

		Particle[] _particles = new Particle[0];
		internal int _maxParticles = 1000;
		bool _playing;

		public MainModule main
		{
			get { return new MainModule(this); }
		}

		public bool isPlaying
		{
			get { return _playing && gameObject.activeInHierarchy; }
		}

		/// <summary>
		/// withChildren is ignored by Play and Stop here. In Unity, child particle systems start or
		/// stop as well.
		/// </summary>
		public void Play(bool withChildren = true)
		{
			_playing = true;
		}

		public void Stop(bool withChildren = true)
		{
			_playing = false;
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
	}
}

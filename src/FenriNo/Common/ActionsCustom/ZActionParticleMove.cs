/*
 * Moves the live particles of the target's ParticleSystem by a vector, either all at once or
 * spread over an eased duration. DoBegin finds the system, sizes a reusable buffer, records the
 * emitter's position and takes a first snapshot of the particles. The coroutine then adds the
 * delta to each particle, writes the particles back with SetParticles and ends the action itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JalriNor;
using JalriNor.Logic.Actions;
using UnityEngine;

namespace FenriNo.Common.ActionsCustom
{
    public class ZActionParticleMove : ZAction
    {
        [SerializeField]
        [ZAttForceMultiple(false)]
        private ZActionParamGameObject _target;

        [SerializeField]
        private ChangeType _changeType;

        [SerializeField]
        private ZTimeType _timeType;

        [SerializeField]
        [ZAttForceMultiple(false)]
        private ZActionParamFloat _duration;

        [SerializeField]
        [ZAttForceMultiple(false)]
        private ZActionParamVector3 _value;

        [SerializeField]
        private ZEaseFunc _durationEaseFunc;

        private ParticleSystem _particleSystem;

        private List<ParticleSystem.Particle> _particles;

        private ParticleSystem.Particle[] _particlesBuffer;

        private Vector3 _startPos;

        protected override void DoBegin()
        {
            GameObject target = _target.GetValue(this);

            _particleSystem = target.GetComponent<ParticleSystem>();
            // Sized to maxParticles so that one GetParticles call can return every particle the
            // system may hold.
            _particlesBuffer = new ParticleSystem.Particle[_particleSystem.main.maxParticles];
            _particles = new List<ParticleSystem.Particle>();

            // Read only once here. ChangeTo measures its delta from this point, so moving the
            // emitter later does not change the delta.
            _startPos = _particleSystem.transform.position;

            // The zero-duration branch never refreshes the particles, so it works on this
            // snapshot.
            UpdateParticles();

            StartCoroutine(CoChange());
        }

        protected override void DoEnd()
        {
            // Drops the copied particle structs. Buffer and system references stay assigned.
            _particles.Clear();
        }

        private IEnumerator CoChange()
        {
            float value = _duration.GetValue(this);

            Vector3 vector = _value.GetValue(this);

            // A zero or negative duration applies the whole delta in a single step.
            if (value <= 0f)
            {
                for (int i = 0; i < _particles.Count; i++)
                {
                    ParticleSystem.Particle p = _particles[i];
                    Vector3 particleDelta = GetDeltaVector(_changeType, vector);

                    p.position += particleDelta;
                    _particles[i] = p;
                }

                // SetParticles takes an array, so the list is copied on each write.
                _particleSystem.SetParticles(_particles.ToArray(), _particles.Count);
            }
            else
            {
                foreach (Tick tick in EnEaseTime(_durationEaseFunc, value, _timeType))
                {
                    // Re-read on every tick because particles spawn and die between frames.
                    // Writing back a stale copy would undo their movement and revive dead
                    // particles.
                    UpdateParticles();

                    for (int i = 0; i < _particles.Count; i++)
                    {
                        ParticleSystem.Particle p = _particles[i];
                        // Each tick moves particles tick.dt of the whole delta. For example, with
                        // dt 0.25 and a delta of x 8, a particle at x 0 ends
                        // at x 2.
                        p.position += GetDeltaVector(_changeType, vector) * tick.dt;
                        _particles[i] = p;
                    }

                    _particleSystem.SetParticles(_particles.ToArray(), _particles.Count);

                    yield return null;
                }
            }

            End();
        }

        /// <summary>
        /// The delta is the same for every particle. For ChangeTo with the emitter at (1,0,0) and a
        /// value of (5,0,0), every particle shifts by (4,0,0), whatever its own position. Any
        /// ChangeType other than the two cases gives a zero vector.
        /// </summary>
        private Vector3 GetDeltaVector(ChangeType changeType, Vector3 vector)
        {
            Vector3 deltaVector;
            deltaVector = new Vector3();

            switch (changeType)
            {
                case ChangeType.ChangeTo:
                {
                    deltaVector = (vector - _startPos);
                    break;
                }
                case ChangeType.ChangeBy:
                {
                    deltaVector = vector;
                    break;
                }
            }

            return deltaVector;
        }

        private void UpdateParticles()
        {
            // Copies only the first numParticles entries, because the rest of the buffer holds
            // leftovers from earlier reads.
            int numParticles = _particleSystem.GetParticles(_particlesBuffer);

            _particles.Clear();
            for (int i = 0; i < numParticles; i++)
            {
                _particles.Add(_particlesBuffer[i]);
            }
        }
    }
}

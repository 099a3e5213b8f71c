// Stand-in for the Unity engine: ParticleSystem (Shuriken) and the legacy ParticleEmitter, plain
// state. Nothing is drawn; Emit adds particles at the system's position that live their lifetime
// out in scaled time (unless paused).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
			public float lifetime { get; set; }
		}

		public bool enableEmission = true;
		public float emissionRate = 10f, playbackSpeed = 1f;
		/// <summary>
		/// Every emitted particle gets this fixed lifetime and never moves, whatever the system's
		/// settings, unlike Unity.
		/// </summary>
		const float startLifetime = 5f;
		[NonSerialized] bool playing, paused;
		[NonSerialized] float last;
		[NonSerialized] List<Particle> list;

		List<Particle> Live
		{
			get
			{
				list = list ?? new List<Particle>();
				float dt = (Time.time - last) * playbackSpeed;
				last = Time.time;
				if (!paused && dt > 0)
				{
					for (int i = 0; i < list.Count; i++) { var p = list[i]; p.lifetime -= dt; list[i] = p; }
					list.RemoveAll(p => p.lifetime <= 0);
				}
				return list;
			}
		}

		public bool isPlaying => playing;
		public int particleCount => Live.Count;

		public void Play() { _ = Live; playing = true; paused = false; }
		public void Pause() { _ = Live; playing = false; paused = true; }
		public void Stop() { _ = Live; playing = paused = false; }
		public void Clear() => Live.Clear();

		public void Emit(int count)
		{
			for (int i = 0; i < count; i++) Live.Add(new Particle { position = transform.position, lifetime = startLifetime });
		}

		public int GetParticles(Particle[] particles)
		{
			int n = Math.Min(particles.Length, Live.Count);
			list.CopyTo(0, particles, 0, n);
			return n;
		}

		public void SetParticles(Particle[] particles, int size)
		{
			Live.Clear();
			for (int i = 0; i < size; i++) if (particles[i].lifetime > 0) list.Add(particles[i]);
		}
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true, enabled = true;
		public float minEmission, maxEmission;

		/// <summary>
		/// Does nothing here; in Unity the legacy emitter spawns that many particles.
		/// </summary>
		public void Emit(int count) { }
	}
}

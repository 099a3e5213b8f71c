// Stand-in for the Unity engine: the legacy Animation component, AnimationState, AnimationClip,
// AnimationEvent, WrapMode. Nothing moves; states keep time in scaled time, a Once clip stops at its
// end, and a clip's events are sent (GameObject.SendMessage) at their times by Tick after Update.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public class AnimationEvent
	{
		public string functionName;
		public float time;
	}

	public class AnimationClip : Object
	{
		// A placeholder clip has a nominal length of 1 s.
		public float length { get; set; } = 1f;
		public WrapMode wrapMode;
		public AnimationEvent[] events = new AnimationEvent[0];
	}

	public class AnimationState
	{
		internal Animation anim;
		internal AnimationClip clip;
		internal bool on;
		float start, held, fired;
		public string name;
		public float speed = 1f;
		public WrapMode wrapMode;

		public float length => clip ? clip.length : 0f;
		internal WrapMode Mode => wrapMode != WrapMode.Default ? wrapMode : anim.wrapMode != WrapMode.Default ? anim.wrapMode : clip ? clip.wrapMode : WrapMode.Default;

		public float time
		{
			// Time is worked out from the play start, so changing speed rescales all elapsed time,
			// unlike Unity, which adds each frame's time times the speed then set.
			get => on ? (Time.time - start) * speed : held;
			set { held = value; start = Time.time - value / speed; fired = value - 1e-5f; }
		}

		public float normalizedTime
		{
			get => length > 0 ? time / length : 0f;
			set => time = value * length;
		}

		void Send(AnimationEvent e)
		{
			// The event goes without a parameter and needs no receiver, unlike Unity, which passes
			// the parameter and logs an error when none takes it.
			if (anim) anim.gameObject.SendMessage(e.functionName, SendMessageOptions.DontRequireReceiver);
		}

		internal void Stop() { on = false; time = 0; }

		internal void Tick()
		{
			float t = time, len = length;
			bool once = Mode == WrapMode.Once || Mode == WrapMode.Default, cycles = !once && Mode != WrapMode.ClampForever && len > 0;
			foreach (var e in clip ? clip.events : new AnimationEvent[0])
			{
				if (!cycles) { if (e.time > fired && e.time <= t && e.time <= len) Send(e); }
				else for (float at = e.time + Mathf.Ceil((fired - e.time) / len) * len; at <= t; at += len) if (at > fired) Send(e);
			}
			fired = t;
			if (once && t >= len) Stop();
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		static readonly List<Animation> playing = new List<Animation>();
		public AnimationClip clip;
		public bool playAutomatically = true;
		public WrapMode wrapMode;
		AnimationClip[] clips = new AnimationClip[0];
		string[] names = new string[0];
		[NonSerialized] List<AnimationState> states;

		List<AnimationState> States
		{
			get
			{
				if (states == null)
				{
					states = new List<AnimationState>();
					for (int i = 0; i < clips.Length; i++) Add(clips[i], names[i]);
				}
				return states;
			}
		}

		AnimationState Add(AnimationClip c, string n)
		{
			var s = new AnimationState { anim = this, clip = c, name = n };
			States.Add(s);
			return s;
		}

		public void AddClip(AnimationClip c, string newName)
		{
			Array.Resize(ref clips, clips.Length + 1);
			Array.Resize(ref names, names.Length + 1);
			clips[clips.Length - 1] = c;
			names[names.Length - 1] = newName;
			if (states != null) Add(c, newName);
		}

		public AnimationState this[string name] => States.Find(s => s.name == name);

		public IEnumerator GetEnumerator() => States.ToArray().GetEnumerator();

		public bool isPlaying => States.Exists(s => s.on);

		public bool Play()
		{
			if (!clip) return false;
			var s = States.Find(x => x.clip == clip) ?? Add(clip, clip.name);
			return Play(s);
		}

		public bool Play(string animation)
		{
			var s = this[animation];
			if (s == null) Debug.LogError("The animation state " + animation + " could not be played because it couldn't be found!");
			return s != null && Play(s);
		}

		bool Play(AnimationState s)
		{
			// Without layers, playing one state stops all others, as Unity's default play mode
			// does within a layer.
			foreach (var o in States) if (o != s && o.on) o.Stop();
			if (!s.on) { s.time = 0; s.on = true; }
			if (!playing.Contains(this)) playing.Add(this);
			return true;
		}

		public void Stop()
		{
			foreach (var s in States) s.Stop();
		}

		public void Rewind()
		{
			foreach (var s in States) s.time = 0;
		}

		protected internal override void OnEngineActivate(bool active)
		{
			if (active && playAutomatically && clip) Play();
		}

		// Called by the frame loop after Update: advances the playing states and sends their events.
		internal static void Tick()
		{
			foreach (var a in playing.ToArray())
			{
				if (a) foreach (var s in a.States.ToArray()) if (s.on) s.Tick();
				if (!a || !a.isPlaying) playing.Remove(a);
			}
		}
	}
}

// Stand-in for Unity 3's legacy animation (Animation, AnimationState, AnimationClip, AnimationEvent): named states with time, weight and wrap modes, events sent by name; headless, written from the game's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Headless;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, PingPong = 4, ClampForever = 8 }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum AnimationBlendMode { Blend = 0, Additive = 1 }

	public class AnimationEvent
	{
		public float time;
		public string functionName;
	}

	// A shared asset: a name, a length and events (sorted by time).
	public class AnimationClip : Object
	{
		public float length;
		public float frameRate = 30;
		public WrapMode wrapMode;
		readonly List<AnimationEvent> eventList = new List<AnimationEvent>();
		public AnimationEvent[] events { get { return eventList.ToArray(); } }

		public AnimationClip(string name, float length) { this.name = name; this.length = length; }

		public void AddEvent(AnimationEvent evt)
		{
			eventList.Add(evt);
			eventList.Sort((a, b) => a.time.CompareTo(b.time));
		}
	}

	public class AnimationState
	{
		public AnimationClip clip;
		public string name;
		public float time, speed = 1, weight;
		public bool enabled;
		public int layer;
		public WrapMode wrapMode;
		public AnimationBlendMode blendMode;
		internal float fadeTarget, fadeRate;

		public float length => clip != null ? clip.length : 0;
		/// <summary>
		/// This stub only lets normalizedTime be set, unlike Unity, where it can also be read back.
		/// </summary>
		public float normalizedTime { set => time = value * length; }
		/// <summary>
		/// The body is empty in this stub, so the state still covers the whole hierarchy, unlike
		/// Unity, where a mixing transform limits the state to that transform and its children.
		/// </summary>
		public void AddMixingTransform(Transform mix) { }

		public static implicit operator bool(AnimationState s) => s != null;

		internal void Halt() { enabled = false; time = 0; weight = 0; fadeRate = 0; }
	}

	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		public AnimationClip[] clips;
		public bool playAutomatically = true;
		public WrapMode wrapMode;

		List<AnimationState> states;

		// States are built on first use, one per clip (the default clip included), named after the clip.
		List<AnimationState> States
		{
			get
			{
				if (states != null) return states;
				states = new List<AnimationState>();
				if (clips != null) foreach (AnimationClip c in clips) if (c != null) Add(c, c.name);
				if (clip != null) StateOf(clip);
				return states;
			}
		}

		AnimationState Add(AnimationClip c, string name)
		{
			AnimationState s = Find(name);
			if (s == null) { s = new AnimationState { name = name }; states.Add(s); }
			s.clip = c;
			return s;
		}

		AnimationState Find(string name)
		{
			foreach (AnimationState s in States) if (s.name == name) return s;
			return null;
		}

		AnimationState StateOf(AnimationClip c)
		{
			foreach (AnimationState s in States) if (s.clip == c) return s;
			return Add(c, c.name);
		}

		public AnimationState this[string name] => Find(name);
		public IEnumerator GetEnumerator() => States.ToArray().GetEnumerator();

		public bool isPlaying { get { foreach (AnimationState s in States) if (s.enabled) return true; return false; } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

		public bool Play() => clip != null && Play(StateOf(clip).name, PlayMode.StopSameLayer);
		public bool Play(string animation) => Play(animation, PlayMode.StopSameLayer);
		// Stops the others on its layer (or all); does not rewind a state that is playing.
		public bool Play(string animation, PlayMode mode)
		{
			AnimationState s = this[animation];
			if (s == null) return false;
			foreach (AnimationState o in states)
				if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) o.Halt();
			s.enabled = true;
			s.weight = 1;
			s.fadeRate = 0;
			return true;
		}

		public void CrossFade(string animation, float fadeLength) => CrossFade(animation, fadeLength, PlayMode.StopSameLayer);
		// Ramps its weight to 1 and the others' (on its layer, or all) to 0 linearly over fadeLength; those reaching 0 stop.
		public void CrossFade(string animation, float fadeLength, PlayMode mode)
		{
			if (fadeLength <= 0) { Play(animation, mode); return; }
			AnimationState s = this[animation];
			if (s == null) return;
			foreach (AnimationState o in states)
				if (o != s && o.enabled && (mode == PlayMode.StopAll || o.layer == s.layer)) { o.fadeTarget = 0; o.fadeRate = 1 / fadeLength; }
			if (!s.enabled) s.weight = 0;
			s.enabled = true;
			s.fadeTarget = 1;
			s.fadeRate = 1 / fadeLength;
		}

		public void Stop() { foreach (AnimationState s in States) s.Halt(); }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) s.Halt(); }
		public void Rewind() { foreach (AnimationState s in States) s.time = 0; }
		/// <summary>
		/// Does nothing in this stub, unlike Unity, which syncs the playback speed of the states on
		/// that layer.
		/// </summary>
		public void SyncLayer(int layer) { }

		protected internal override void EngineAwake()
		{
			if (playAutomatically && clip != null) Play();
		}

		WrapMode Wrap(AnimationState s)
		{
			WrapMode w = s.wrapMode != WrapMode.Default ? s.wrapMode : wrapMode != WrapMode.Default ? wrapMode : s.clip != null ? s.clip.wrapMode : WrapMode.Default;
			return w == WrapMode.Default ? WrapMode.Once : w;
		}

		// Called by core once per frame with the scaled delta time.
		internal static void AdvanceAll(float dt)
		{
			if (dt <= 0) return;
			foreach (Animation a in Registry.Live<Animation>())
				if (a && a.enabled && a.states != null) a.Advance(dt);
		}

		/// <summary>
		/// Only each state's time, weight and events move here; no clip is ever sampled onto
		/// transforms, unlike Unity, where playing states pose the object's bones.
		/// </summary>
		void Advance(float dt)
		{
			foreach (AnimationState s in states.ToArray())
			{
				if (!s.enabled) continue;
				float prev = s.time, step = dt * s.speed, cur = prev + step, len = s.length;
				s.time = cur;
				WrapMode w = Wrap(s);
				bool loop = w == WrapMode.Loop || w == WrapMode.PingPong;
				bool ending = w == WrapMode.Once && (step > 0 ? cur >= len : step < 0 && cur <= 0);
				if (step != 0 && s.clip != null) Fire(s, prev, cur, len, loop, ending);
				if (ending && s.enabled && (step > 0 ? s.time >= len : s.time <= 0)) s.Halt();
			}
			foreach (AnimationState s in states)
			{
				if (s.fadeRate <= 0 || !s.enabled) continue;
				float d = s.fadeRate * dt;
				s.weight = Math.Abs(s.fadeTarget - s.weight) <= d ? s.fadeTarget : s.weight + Math.Sign(s.fadeTarget - s.weight) * d;
				if (s.weight != s.fadeTarget) continue;
				s.fadeRate = 0;
				if (s.fadeTarget == 0) s.Halt();
			}
		}

		// Events whose time the state crossed in [prev, cur) (forward; the end included when a Once state ends), each loop for Loop.
		void Fire(AnimationState s, float prev, float cur, float len, bool loop, bool ending)
		{
			foreach (AnimationEvent e in s.clip.events)
			{
				if (loop && len > 0 && cur > prev)
				{
					for (float k = Math.Max(0, (float)Math.Ceiling((prev - e.time) / len)); e.time + k * len < cur; k++)
						Send(e);
				}
				else if (cur > prev ? e.time >= prev && (e.time < cur || (ending && e.time <= cur)) : e.time <= prev && (e.time > cur || (ending && e.time >= cur)))
					Send(e);
			}
		}

		void Send(AnimationEvent e)
		{
			if (!string.IsNullOrEmpty(e.functionName)) Registry.SendMessage(gameObject, e.functionName, e);
		}
	}
}

// Stand-in for Unity 3's UnityEngine.Component, Behaviour, MonoBehaviour (coroutines) and the yield instructions (headless, written from the game's callers).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Headless;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject go;
		internal bool awoken, queued;

		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		public override string name { get => go?.name; set => go.name = value; }
		public string tag { get => go.tag; set => go.tag = value; }

		// Hooks for engine parts: EngineAwake once when first live (before the script's Awake), EngineDestroy when destroyed.
		protected internal virtual void EngineAwake() { }
		protected internal virtual void EngineDestroy() { }

		public Component GetComponent(Type type) => go.GetComponent(type);
		public T GetComponent<T>() where T : Component => go.GetComponent<T>();
		public Component GetComponentInChildren(Type type) => go.GetComponentInChildren(type);
		public Component[] GetComponents(Type type) => go.GetComponents(type);

		public Animation animation => go.animation;
		public AudioSource audio => go.audio;
		public Rigidbody rigidbody => go.rigidbody;
		public Renderer renderer => go.renderer;
		public Camera camera => go.camera;
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field in this stub, so changing it sends no OnEnable or OnDisable, unlike Unity,
		/// where setting Behaviour.enabled calls those messages on the script.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;

		// Runs to the first yield now; then resumed by Engine.Step (null: next frame after Update; WaitForSeconds: scaled time; WWW: when done).
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			var co = new Coroutine { owner = this };
			co.stack.Push(routine);
			Engine.coroutines.Add(co);
			co.Advance();
			return co;
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal float until;
		internal int frame;
		internal bool done;

		internal bool Ready()
		{
			if (Time.frameCount <= frame) return false;
			switch (wait)
			{
				case WaitForSeconds _: return Time.time >= until;
				case WWW w: return w.isDone;
				case Coroutine c: return c.done;
				default: return true;
			}
		}

		internal void Advance()
		{
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Engine.Report(e); done = true; return; }
				if (!more)
				{
					stack.Pop();
					if (stack.Count == 0) done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				wait = y;
				frame = Time.frameCount;
				if (y is WaitForSeconds w) until = Time.time + w.seconds;
				return;
			}
		}
	}
}

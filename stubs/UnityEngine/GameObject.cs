// Stand-in for Unity 3's UnityEngine.GameObject (components, tag, layer, per-object `active`, Find) (headless, written from the game's callers).
using System;
using System.Collections.Generic;
using UnityEngine.Headless;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true, prefab, dontDestroy;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject(string name) : this(name, true) { Registry.Wake(this); }
		public GameObject(string name, params Type[] components) : this(name, true)
		{
			var added = new List<Component>();
			foreach (Type t in components) AddRaw(t, added);
			Registry.Wake(this);
		}
		internal GameObject(string name, bool raw)
		{
			this.name = name;
			Registry.objects.Add(this);
			transform = new Transform();
			Attach(transform);
		}

		// Unity 3: per object, not hierarchical. Activation wakes the object's components; deactivation stops their coroutines.
		public bool active
		{
			get => activeSelf;
			set
			{
				if (activeSelf == value) return;
				activeSelf = value;
				if (value) Registry.Wake(this);
				else Engine.StopCoroutines(this, null);
			}
		}

		internal void Attach(Component c)
		{
			c.go = this;
			components.Add(c);
			Registry.components.Add(c);
		}

		public Component AddComponent(Type type)
		{
			var added = new List<Component>();
			Component c = AddRaw(type, added);
			Registry.Wake(this);
			return c;
		}

		Component AddRaw(Type type, List<Component> added)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddRaw(r.m_Type0, added);
			if (type == typeof(Transform)) return transform;
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			added.Add(c);
			return c;
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsAssignableFrom(c.GetType())) return c;
			return null;
		}
		public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
		public Component[] GetComponents(Type type)
		{
			var r = new List<Component>();
			foreach (Component c in components) if (!c.destroyed && type.IsAssignableFrom(c.GetType())) r.Add(c);
			return r.ToArray();
		}
		// Depth first over self and children (inactive ones included).
		public Component GetComponentInChildren(Type type)
		{
			Component c = GetComponent(type);
			if (c != null) return c;
			foreach (Transform t in transform.children)
				if ((c = t.gameObject.GetComponentInChildren(type)) != null) return c;
			return null;
		}
		public Component[] GetComponentsInChildren(Type type)
		{
			var r = new List<Component>();
			Collect(type, r);
			return r.ToArray();
		}
		void Collect(Type type, List<Component> r)
		{
			r.AddRange(GetComponents(type));
			foreach (Transform t in transform.children) t.gameObject.Collect(type, r);
		}

		public Animation animation => (Animation)GetComponent(typeof(Animation));
		public AudioSource audio => (AudioSource)GetComponent(typeof(AudioSource));
		public Rigidbody rigidbody => (Rigidbody)GetComponent(typeof(Rigidbody));
		public Collider collider => (Collider)GetComponent(typeof(Collider));
		public Renderer renderer => (Renderer)GetComponent(typeof(Renderer));
		public Camera camera => (Camera)GetComponent(typeof(Camera));
		public ParticleEmitter particleEmitter => (ParticleEmitter)GetComponent(typeof(ParticleEmitter));
		public GUIText guiText => (GUIText)GetComponent(typeof(GUIText));

		// "/a/b" = path from a root; "a/b" = path from any object named a; "a" = any object named a. Active objects only.
		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject go in Registry.objects)
			{
				if (!Registry.IsLive(go) || go.name != parts[0] || (rooted && go.transform.parent != null)) continue;
				Transform t = go.transform;
				for (int i = 1; i < parts.Length && t != null; i++) t = t.Child(parts[i]);
				if (t != null && Registry.IsLive(t.gameObject)) return t.gameObject;
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			// Any tag that no object carries gives null here, defined or not; Unity throws instead
			// when the tag is not defined in its tag manager.
			foreach (GameObject go in Registry.objects) if (go.tag == tag && Registry.IsLive(go)) return go;
			return null;
		}
	}
}

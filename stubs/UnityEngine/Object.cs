// Stand-in for Unity 3's UnityEngine.Object (identity, destroyed == null, Instantiate, Destroy) and the script attributes (headless, written from the game's callers).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Headless;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		readonly int id = ++nextId;
		internal bool destroyed;

		public virtual string name { get; set; } = "";
		public int GetInstanceID() => id;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static implicit operator bool(Object o) => !((object)o == null || o.destroyed);
		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) => !(a == b);

		public static Object Instantiate(Object original) => Cloner.Clone(original, false, Vector3.zero, Quaternion.identity);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, true, position, rotation);

		// Deferred to the end of the frame; with t, after t seconds of scaled time.
		public static void Destroy(Object obj) => Destroy(obj, 0);
		public static void Destroy(Object obj, float t)
		{
			if ((object)obj == null || obj.destroyed) return;
			Engine.destroys.Add(new KeyValuePair<Object, float>(obj, t > 0 ? Time.time + t : -1));
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null) return;
			Transform t = go.transform;
			while (t.parent != null) t = t.parent;
			t.gameObject.dontDestroy = true;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			var r = new List<Object>();
			// Only GameObjects and Components are searched, so any other type gives an empty array
			// here; Unity's FindObjectsOfType also finds other loaded objects, such as materials
			// and textures.
			if (type == typeof(GameObject) || type == typeof(Object))
				foreach (GameObject go in Registry.objects) if (Registry.IsLive(go)) r.Add(go);
			if (typeof(Component).IsAssignableFrom(type) || type == typeof(Object))
				foreach (Component c in Registry.components) if (type.IsInstanceOfType(c) && !c.destroyed && Registry.IsLive(c.gameObject)) r.Add(c);
			return r.ToArray();
		}
	}

	// Instantiate: deep copy of a hierarchy and of its components' serialized fields, references inside it remapped.
	static class Cloner
	{
		internal static Object Clone(Object original, bool posed, Vector3 pos, Quaternion rot)
		{
			GameObject src = original as GameObject ?? (original as Component)?.gameObject;
			// Anything that is neither a GameObject nor a Component throws here; Unity's
			// Instantiate also clones other objects, such as materials.
			if (src == null) throw new ArgumentException("Instantiate: not a GameObject or Component: " + original);
			var map = new Dictionary<Object, Object>();
			var pairs = new List<KeyValuePair<Component, Component>>();
			var made = new List<GameObject>();
			GameObject root = CloneObject(src, null, map, pairs, made);
			foreach (var p in pairs) CopyFields(p.Key, p.Value, p.Key.GetType(), typeof(Component), map, 0);
			root.name = src.name + "(Clone)";
			root.transform.localPosition = posed ? pos : src.transform.position;
			root.transform.localRotation = posed ? rot : src.transform.rotation;
			Registry.Wake(made);
			return map[original];
		}

		static GameObject CloneObject(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs, List<GameObject> made)
		{
			var go = new GameObject(src.name, true);
			made.Add(go);
			go.tag = src.tag;
			go.layer = src.layer;
			go.activeSelf = src.activeSelf;
			map[src] = go;
			map[src.transform] = go.transform;
			Transform t = go.transform, st = src.transform;
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			if (parent != null) t.SetParentRaw(parent);
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				var d = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(d);
				map[c] = d;
				pairs.Add(new KeyValuePair<Component, Component>(c, d));
			}
			foreach (Transform child in st.children.ToArray()) CloneObject(child.gameObject, t, map, pairs, made);
			return go;
		}

		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		// Serialized fields declared on the type itself: public or [SerializeField], not static/readonly/[NonSerialized], of a serializable type.
		static FieldInfo[] Fields(Type t)
		{
			if (fieldCache.TryGetValue(t, out var fs)) return fs;
			var l = new List<FieldInfo>();
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && Serializable(f.FieldType))
					l.Add(f);
			return fieldCache[t] = l.ToArray();
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.IsPointer || t.IsGenericType || typeof(Delegate).IsAssignableFrom(t) || t.Assembly == typeof(object).Assembly) return false;
			string ns = t.Namespace ?? "";
			if (ns.StartsWith("System") || ns.StartsWith("Boo") || ns.StartsWith("UnityScript")) return false;
			return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false);
		}

		static void CopyFields(object src, object dst, Type t, Type stop, Dictionary<Object, Object> map, int depth)
		{
			for (; t != null && t != stop && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in Fields(t)) f.SetValue(dst, Copy(f.GetValue(src), map, depth));
		}

		static object Copy(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (depth > 7) return null;
			if (v is Array a)
			{
				var r = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
				return r;
			}
			if (v is IList list && t.IsGenericType)
			{
				var r = (IList)Activator.CreateInstance(t);
				foreach (object e in list) r.Add(Copy(e, map, depth + 1));
				return r;
			}
			object c = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(v, c, t, typeof(object), map, depth + 1);
			return c;
		}
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		/// <summary>
		/// Takes a single type here, and GameObject.AddRaw reads only m_Type0; Unity's
		/// RequireComponent also has constructors taking two and three types.
		/// </summary>
		public RequireComponent(Type t) { m_Type0 = t; }
	}
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
}

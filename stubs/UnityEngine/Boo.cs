// Stand-in for the Boo/UnityScript runtime (Boo.Lang, Boo.Lang.Runtime, UnityScript.Lang) as the converted scripts call it, written from the game's callers.
using System;
using System.Collections;
using System.Reflection;

namespace Boo.Lang
{
	public interface ICallable { object Call(object[] args); }
}

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		// Passes as many arguments as the delegate takes: extra ones dropped, missing ones null/default.
		class DelegateCallable : ICallable
		{
			readonly Delegate d;
			readonly ParameterInfo[] ps;
			public DelegateCallable(Delegate d) { this.d = d; ps = d.GetType().GetMethod("Invoke").GetParameters(); }
			public object Call(object[] args)
			{
				object[] a = new object[ps.Length];
				for (int i = 0; i < a.Length; i++)
				{
					Type t = ps[i].ParameterType;
					a[i] = args != null && i < args.Length ? Coerce(args[i], t)
						: t.IsValueType ? Activator.CreateInstance(t) : null;
				}
				try { return d.DynamicInvoke(a); }
				catch (TargetInvocationException e) when (e.InnerException != null) { throw e.InnerException; }
			}
		}

		public static int NormalizeArrayIndex(System.Array a, int i) => i < 0 ? Math.Max(0, i + a.Length) : Math.Min(i, a.Length);

		public static object Coerce(object value, Type type)
		{
			if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type.IsInstanceOfType(value)) return value;
			if (type == typeof(ICallable) && value is Delegate d) return new DelegateCallable(d);
			if (type.IsEnum) return Enum.ToObject(type, Convert.ToInt64(value));
			if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type)) return Convert.ChangeType(value, type);
			MethodInfo op = FindImplicit(value.GetType(), type);
			if (op != null) return op.Invoke(null, new[] { value });
			throw new InvalidCastException("Cannot coerce " + value.GetType() + " to " + type);
		}

		public static string op_Addition(string a, string b) => string.Concat(a, b);
		public static string op_Addition(string a, object b) => string.Concat(a, b);

		public static int UnboxInt32(object o) => Convert.ToInt32(o);

		public static bool ToBool(object o)
		{
			if (o == null) return false;
			if (o is bool b) return b;
			if (o is string s) return s.Length > 0;
			if (o is Enum || o is IConvertible && o.GetType().IsPrimitive && !(o is char)) return Convert.ToDouble(o) != 0;
			MethodInfo op = FindImplicit(o.GetType(), typeof(bool));
			return op == null || (bool)op.Invoke(null, new[] { o });
		}

		static MethodInfo FindImplicit(Type from, Type to)
		{
			for (Type t = from; t != null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly))
					if (m.Name == "op_Implicit" && m.ReturnType == to && m.GetParameters()[0].ParameterType.IsAssignableFrom(from)) return m;
			return null;
		}
	}
}

namespace UnityScript.Lang
{
	using Boo.Lang.Runtime;

	public class Array : IEnumerable
	{
		internal readonly ArrayList items = new ArrayList();

		public Array() { }
		// A single collection argument (e.g. a Component[]) is spread into the items.
		public Array(params object[] values)
		{
			if (values.Length == 1 && values[0] is IEnumerable e && !(values[0] is string)) foreach (object o in e) items.Add(o);
			else items.AddRange(values);
		}

		public int length => items.Count;
		/// <summary>
		/// The indexer is read-only in this stub, unlike UnityScript's Array, which also lets an
		/// element be assigned by index.
		/// </summary>
		public object this[int i] => items[i];
		public void Add(object value) => items.Add(value);
		public void Clear() => items.Clear();
		public void Remove(object value) => items.Remove(value);
		public IEnumerator GetEnumerator() => items.GetEnumerator();

		public System.Array ToBuiltin(Type type)
		{
			System.Array a = System.Array.CreateInstance(type, items.Count);
			for (int i = 0; i < items.Count; i++) a.SetValue(RuntimeServices.Coerce(items[i], type), i);
			return a;
		}
	}

	public static class Extensions
	{
		public static int get_length(System.Array a) => a.Length;
		public static int get_length(string s) => s.Length;
	}

	public static class UnityRuntimeServices
	{
		// Enumerator whose current slot can be written back (for US.Array and value-type arrays).
		class ListUpdater : IEnumerator
		{
			readonly IList list;
			int i = -1;
			public ListUpdater(IList list) { this.list = list; }
			public bool MoveNext() => ++i < list.Count;
			public object Current => list[i];
			public void Reset() { i = -1; }
			public void Set(object v) { list[i] = v; }
		}

		public static IEnumerator GetEnumerator(object o)
		{
			if (o is Array us) return new ListUpdater(us.items);
			if (o is System.Array a && a.GetType().GetElementType().IsValueType) return new ListUpdater(a);
			return ((IEnumerable)o).GetEnumerator();
		}

		public static void Update(IEnumerator e, object value)
		{
			if (e is ListUpdater u) u.Set(value);
		}
	}
}

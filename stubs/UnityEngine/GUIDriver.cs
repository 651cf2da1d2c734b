// Stand-in for Unity 3's IMGUI event loop (the OnGUI passes, windows and their focus order), plus the headless recorder and click driver for the host and tests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace UnityEngine.Headless
{
	// One recorded control of the last Repaint. WindowId is -1 outside windows; a window's own entry has its id.
	public class GuiControl
	{
		public string Kind;
		public string Text;
		public string Tooltip;
		public Rect ScreenRect;
		public bool Enabled;
		public int WindowId;
		internal string State;

		public override string ToString()
		{
			var s = new StringBuilder(Kind.PadRight(8)).Append(Quote(Text));
			if (Tooltip.Length > 0 && Tooltip != Text) s.Append("  tooltip ").Append(Quote(Tooltip));
			if (Kind == "window") s.Append("  #").Append(WindowId);
			if (Kind == "slider") s.AppendFormat(System.Globalization.CultureInfo.InvariantCulture, "  at {0:0},{1:0} {2:0}x{3:0}", ScreenRect.x, ScreenRect.y, ScreenRect.width, ScreenRect.height);
			if (State != null) s.Append("  [").Append(State).Append(']');
			if (!Enabled) s.Append("  [disabled]");
			return s.ToString();
		}

		static string Quote(string t) { return "\"" + t.Replace("\n", "\\n") + "\""; }
	}

	// Runs the frame's OnGUI events; called by core after LateUpdate.
	internal static class GuiPass
	{
		internal const int None = 0, Pressed = 1, Clicked = 2;

		class Win
		{
			public int id;
			public Rect rect, screen;
			public GUI.WindowFunction func;
			public Matrix4x4 matrix;
			public Color color;
			public bool enabled;
			public GUISkin skin;
			public GuiControl record;
			public List<GuiControl> controls = new List<GuiControl>();
		}

		internal static readonly List<Event> queue = new List<Event>();
		internal static bool hovering;
		internal static List<GuiControl> last = new List<GuiControl>();
		static readonly List<int> order = new List<int>();  // focus order of window ids, back to front
		static List<Win> wins = new List<Win>(), shown = new List<Win>();  // this event's windows; the previous event's, in focus order
		static List<GuiControl> normal = new List<GuiControl>();
		static Win cur;
		static int owner, seq;
		static (int, int, int)? hot;

		// Engine.Reset: forget queued clicks, the record and window focus.
		internal static void Reset()
		{
			queue.Clear(); hovering = false; last = new List<GuiControl>(); order.Clear(); shown = new List<Win>(); hot = null;
		}

		// One pass per event: Layout, each queued mouse event, then the recorded Repaint.
		internal static void Run(List<KeyValuePair<MonoBehaviour, Action>> onGUI)
		{
			Vector2 mouse = InputDriver.MousePosition;
			var events = new List<Event> { new Event(EventType.Layout, mouse) };
			events.AddRange(queue);
			queue.Clear();
			if (hovering)
			{
				hovering = false;
				queue.Add(new Event(EventType.MouseDown, mouse));
				queue.Add(new Event(EventType.MouseUp, mouse));
				InputDriver.Press("Fire1");
			}
			events.Add(new Event(EventType.Repaint, mouse));
			foreach (Event e in events)
			{
				Event.current = e;
				if (e.type == EventType.MouseDown) hot = null;
				wins = new List<Win>();
				normal = new List<GuiControl>();
				for (owner = 0; owner < onGUI.Count; owner++)
				{
					int first = wins.Count;
					Begin(null);
					Call(onGUI[owner].Value);
					for (int i = first; i < wins.Count; i++)  // windows after their caller, including ones opened by a window
					{
						Win w = wins[i];
						Begin(w);
						if (w.func != null) Call(() => w.func(w.id));
					}
				}
				cur = null;
				shown = wins.OrderBy(w => order.IndexOf(w.id)).ToList();
				if (e.type == EventType.Repaint)
				{
					var all = new List<GuiControl>(normal);
					foreach (Win w in shown) { all.Add(w.record); all.AddRange(w.controls); }
					last = all;
				}
			}
		}

		static void Begin(Win w)
		{
			cur = w;
			seq = 0;
			GUI.enabled = w == null || w.enabled;
			GUI.color = w == null ? Color.white : w.color;
			GUI.matrix = w == null ? Matrix4x4.identity : w.matrix;
			GUI.skin = w == null ? null : w.skin;
			GUI.tooltip = "";
		}

		static void Call(Action a)
		{
			try { a(); }
			catch (Exception ex) { Engine.Report(ex); }
		}

		// Rect under GUI.matrix (translate+scale), offset by the current window's rect when inside one.
		static Rect ToScreen(Rect r, bool inWindow)
		{
			float x = r.x, y = r.y;
			if (inWindow && cur != null) { x += cur.rect.x; y += cur.rect.y; }
			Vector3 a = GUI.matrix.MultiplyPoint3x4(new Vector3(x, y, 0));
			Vector3 b = GUI.matrix.MultiplyPoint3x4(new Vector3(x + r.width, y + r.height, 0));
			return new Rect(a.x, a.y, b.x - a.x, b.y - a.y);
		}

		// A window in front of the current layer covers p (normal controls are behind every window).
		static bool Covered(Vector2 p)
		{
			int mine = cur == null ? -1 : order.IndexOf(cur.id);
			foreach (Win w in shown)
				if ((cur == null || w.id != cur.id) && order.IndexOf(w.id) > mine && w.screen.Contains(p)) return true;
			return false;
		}

		static bool Hit(Rect sr, Vector2 p) { return sr.Contains(p) && !Covered(p); }

		// Runs one control for the current event; returns Pressed on its mouse down, Clicked on the mouse up that follows inside it.
		internal static int Control(string kind, Rect position, GUIContent content, bool clickable, string state, out Rect sr)
		{
			sr = ToScreen(position, true);
			var key = (owner, cur == null ? -1 : cur.id, seq++);
			bool on = GUI.enabled && (cur == null || cur.enabled);
			string tip = content.tooltip ?? "";
			if (tip.Length > 0 && Hit(sr, InputDriver.MousePosition)) GUI.tooltip = tip;
			Event e = Event.current;
			int result = None;
			if (clickable && on)
			{
				if (e.type == EventType.MouseDown && Hit(sr, e.mousePosition)) { hot = key; e.type = EventType.Used; result = Pressed; }
				else if (e.type == EventType.MouseUp && hot.HasValue && hot.Value.Equals(key))
				{
					hot = null;
					e.type = EventType.Used;
					if (Hit(sr, e.mousePosition)) result = Clicked;
				}
			}
			if (e.type == EventType.Repaint)
			{
				string text = !string.IsNullOrEmpty(content.text) ? content.text : content.image != null ? content.image.name : "";
				(cur == null ? normal : cur.controls).Add(new GuiControl { Kind = kind, Text = text, Tooltip = tip, ScreenRect = sr, Enabled = on, WindowId = cur == null ? -1 : cur.id, State = state });
			}
			return result;
		}

		internal static void AddWindow(int id, Rect rect, GUI.WindowFunction func, GUIContent title, GUIStyle style)
		{
			if (!order.Contains(id)) order.Add(id);
			bool on = GUI.enabled && (cur == null || cur.enabled);
			Rect sr = ToScreen(rect, false);
			wins.Add(new Win
			{
				id = id, rect = rect, screen = sr, func = func, matrix = GUI.matrix, color = GUI.color, enabled = on, skin = GUI.skin,
				record = new GuiControl { Kind = "window", Text = title.text ?? "", Tooltip = title.tooltip ?? "", ScreenRect = sr, Enabled = on, WindowId = id },
			});
		}

		internal static void Focus(int id, bool front)
		{
			order.Remove(id);
			if (front) order.Add(id); else order.Insert(0, id);
		}
	}

	// Public driver: read the last recorded GUI and click on it.
	public static class GuiDriver
	{
		// The last Repaint in draw order: normal controls, then each window (back to front) followed by its controls.
		public static IList<GuiControl> Controls { get { return GuiPass.last.AsReadOnly(); } }

		// Clicks the topmost enabled button/toggle/slider whose text or tooltip contains text (an exact match preferred,
		// ignoring case) and not covered by a window in front of it; with nth > 0, the nth such control top to bottom; at is the point
		// across its width, from 0 to 1 (a slider takes the value there; the right end is its last point inside). False if none.
		public static bool Click(string text, int nth = 0, float at = 0.5f)
		{
			List<GuiControl> list = GuiPass.last;
			GuiControl best = null;
			bool bestExact = false;
			var all = new List<GuiControl>();
			for (int i = 0; i < list.Count; i++)
			{
				GuiControl c = list[i];
				if (!c.Enabled || (c.Kind != "button" && c.Kind != "toggle" && c.Kind != "slider")) continue;
				bool exact = Eq(c.Text, text) || Eq(c.Tooltip, text);
				if (!exact && !Has(c.Text, text) && !Has(c.Tooltip, text)) continue;
				if (Covered(list, i)) continue;
				all.Add(c);
				if (best == null || exact || !bestExact) { best = c; bestExact = exact; }
			}
			if (nth > 0) best = Sorted(all).Skip(nth - 1).FirstOrDefault();
			if (best == null) return false;
			Rect r = best.ScreenRect;
			ClickAt(Mathf.Min(r.x + at * r.width, r.xMax - 0.001f), r.center.y);
			return true;
		}

		// Moves the mouse to (x, y) (GUI coordinates, y down) for the next frame, as a hand hovers before it clicks; the frame after,
		// the GUI gets a mouse down+up there and Fire1 is pressed.
		public static void ClickAt(float x, float y)
		{
			InputDriver.MousePosition = new Vector2(x, y);
			GuiPass.hovering = true;
		}

		// One line a control, top to bottom (by y, then x); a window's controls follow it, indented; repeats of a line are counted (x N).
		public static string Screen()
		{
			List<GuiControl> list = GuiPass.last;
			var lines = new List<string>();
			foreach (GuiControl c in Sorted(list.Where(c => c.WindowId < 0 || c.Kind == "window")))
			{
				lines.Add(c.ToString());
				if (c.Kind == "window")
					foreach (GuiControl k in Sorted(list.Where(k => k.WindowId == c.WindowId && k.Kind != "window")))
						lines.Add("  " + k);
			}
			var sb = new StringBuilder();
			for (int i = 0, n; i < lines.Count; i += n)
			{
				for (n = 1; i + n < lines.Count && lines[i + n] == lines[i]; n++) { }
				sb.Append(lines[i]).Append(n > 1 ? "  x" + n : "").Append('\n');
			}
			return sb.ToString();
		}

		static IEnumerable<GuiControl> Sorted(IEnumerable<GuiControl> cs) { return cs.OrderBy(c => c.ScreenRect.y).ThenBy(c => c.ScreenRect.x); }

		static bool Covered(List<GuiControl> list, int i)
		{
			Vector2 p = list[i].ScreenRect.center;
			for (int j = i + 1; j < list.Count; j++)
				if (list[j].Kind == "window" && list[j].WindowId != list[i].WindowId && list[j].ScreenRect.Contains(p)) return true;
			return false;
		}

		static bool Eq(string a, string b) { return string.Equals(a, b, StringComparison.OrdinalIgnoreCase); }
		static bool Has(string a, string b) { return a.IndexOf(b, StringComparison.OrdinalIgnoreCase) >= 0; }
	}
}

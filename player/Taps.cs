// A player's taps, as the screen would give them: "tap NAME [N]" touches the N-th object of the front screen holding NAME (a
// button, toggle or field whose NGUI event is wired to NAME, or a script with the handler NAME), "drag LIST ROWS" moves its
// recycling list LIST by ROWS rows, "type [#N] TEXT" fills its N-th input field, "look [NAME]" prints it (or the objects
// holding NAME, numbered, with their texts). The front screen is what a touch reaches: a running tutorial's dialog or focus
// step alone, as it lies over all else; else the popup opened last that is still active (else the scene's controllers), with
// the tutorial's overlay and guide and the chat window the game keeps over every scene.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

public static class Taps
{
	// Unity's own messages: not handlers a tap can name.
	static readonly HashSet<string> sMessages = new HashSet<string> { "Awake", "Start", "Update", "LateUpdate", "FixedUpdate", "OnEnable",
		"OnDisable", "OnDestroy", "OnApplicationQuit", "OnApplicationPause", "OnApplicationFocus", "OnGUI", "OnValidate", "Reset" };

	// The active popups of the game's popup stack, the one opened last first.
	public static List<PopupBase> Popups()
	{
		return PopupBase.PopupStack.Where(p => p != null && p.gameObject.activeInHierarchy).ToList();
	}

	// The front screen: a running tutorial's dialog or focus step alone; else the popup opened last that takes a touch (with the
	// toasts over it, which let a touch through), else the scene's root objects (those carrying a scene controller); then the
	// tutorial's overlay and guide and the chat window, where they are not in it.
	public static List<GameObject> Front()
	{
		List<GameObject> front = Shown(typeof(cStoryDialogBox)).Concat(Shown(typeof(cUITutorial)).Where(t => ((cUITutorial)t).Panel_Focus != null
			&& ((cUITutorial)t).Panel_Focus.activeInHierarchy)).Select(c => c.gameObject).ToList();
		if (front.Count > 0) return front;
		List<PopupBase> popups = Popups();
		PopupBase top = popups.FirstOrDefault(p => p.mbUseCollider);
		front = popups.TakeWhile(p => !p.mbUseCollider).Select(p => p.gameObject).ToList();
		front.AddRange(top != null ? new List<GameObject> { top.gameObject } : SceneRoots());
		front.AddRange(Shown(typeof(cUITutorial)).Concat(Shown(typeof(cUIGuideFocus))).Concat(Shown(typeof(cChat_New))).Select(c => c.gameObject)
			.Where(go => !Above(go.transform).Any(t => front.Contains(t.gameObject))).ToList());
		return front;
	}

	static IEnumerable<Component> Shown(System.Type type)
	{
		return UnityEngine.Object.FindObjectsOfType(type).Cast<Component>();
	}

	static List<GameObject> SceneRoots()
	{
		List<GameObject> roots = UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)).Cast<MonoBehaviour>().Select(mb => mb.transform.root.gameObject).Distinct().ToList();
		List<GameObject> scenes = roots.Where(go => go.GetComponent<SceneManager>() != null).ToList();
		return scenes.Count > 0 ? scenes : roots;
	}

	static IEnumerable<Transform> Above(Transform t)
	{
		for (; t != null; t = t.parent) yield return t;
	}

	// The active objects of a screen in its order, a recycling list's rows by the indexes they show (as they lie on the screen).
	static IEnumerable<GameObject> InOrder(GameObject go)
	{
		if (!go.activeInHierarchy) yield break;
		yield return go;
		UIDraggablePanel2 list = go.GetComponent<UIDraggablePanel2>();
		List<Transform> rows = new List<Transform>();
		for (ListItemBase item = list != null ? list.Head : null; item != null; item = item.Next) rows.Add(((UIListItem)item).Target.transform);
		foreach (Transform child in rows.Concat(go.transform.Cast<Transform>().Except(rows)).ToList())
			if (child != null)
				foreach (GameObject o in InOrder(child.gameObject)) yield return o;
	}

	// The objects of a screen that hold NAME, in the screen's order: those whose NGUI event is wired to NAME (a button's message
	// or onClick, a toggle's onChange, a field's onSubmit) and those whose scripts have the handler NAME with no such wired
	// object in them (a row whose button is wired to the row's handler counts once, by its button).
	static List<GameObject> Holders(GameObject screen, string name)
	{
		List<GameObject> all = InOrder(screen).ToList();
		List<GameObject> wired = all.Where(go => Wired(go).Contains(name)).ToList();
		return all.Where(go => wired.Contains(go) || (go.GetComponents<MonoBehaviour>().Any(mb => Handler(mb.GetType(), name) != null)
			&& !wired.Any(w => Above(w.transform).Contains(go.transform)))).ToList();
	}

	// The handlers an object's NGUI events name.
	static IEnumerable<string> Wired(GameObject go)
	{
		return go.GetComponents<UIButtonMessage>().Select(m => m.functionName)
			.Concat(go.GetComponents<UIButton>().SelectMany(b => b.onClick.Select(d => d.methodName)))
			.Concat(go.GetComponents<UIToggle>().SelectMany(t => t.onChange.Select(d => d.methodName)))
			.Concat(go.GetComponents<UIInput>().SelectMany(i => i.onSubmit.Select(d => d.methodName)));
	}

	// Touches the N-th object holding the handler on the first of the front screens that has any, as a finger would (with no
	// N, the first wired one, else the first): a field wired to it is submitted (UIInput's own submit), another wired object
	// gets NGUI's click (OnClick), else its script's handler is called (with the object, where it takes one); false when no
	// screen has N of them.
	public static bool Tap(string name, int n = 0)
	{
		foreach (GameObject screen in Front())
		{
			List<GameObject> holders = Holders(screen, name);
			if (holders.Count == 0) continue;
			if (n < 0 || n > holders.Count) return false;
			GameObject go = n > 0 ? holders[n - 1] : holders.FirstOrDefault(h => Wired(h).Contains(name)) ?? holders[0];
			UIInput input = go.GetComponents<UIInput>().FirstOrDefault(i => i.onSubmit.Any(d => d.methodName == name));
			if (input != null) input.Submit();
			else if (Wired(go).Contains(name)) go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
			else
			{
				MonoBehaviour mb = go.GetComponents<MonoBehaviour>().First(s => Handler(s.GetType(), name) != null);
				MethodInfo m = Handler(mb.GetType(), name);
				try { m.Invoke(mb, m.GetParameters().Length == 0 ? null : new object[] { go }); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
			}
			return true;
		}
		return false;
	}

	// Drags the front screen's recycling list LIST by ROWS rows (back where ROWS is negative), as a finger would: the list's own
	// scroll moves, and the rows that come into view get their indexes from the game's callback; false when it has none such.
	public static bool Drag(string name, int rows)
	{
		UIDraggablePanel2 list = Lists().FirstOrDefault(l => l.name == name);
		if (list == null) return false;
		list.MoveRelative(list is UIDraggablePanel3 ? new Vector3(-rows * list.ItemSize, 0f, 0f) : new Vector3(0f, rows * list.ItemSize, 0f));
		return true;
	}

	static List<UIDraggablePanel2> Lists()
	{
		return Front().SelectMany(screen => screen.GetComponentsInChildren<UIDraggablePanel2>()).Where(l => l.Head != null).ToList();
	}

	// The front screen's active input fields, in its order.
	static List<UIInput> Fields()
	{
		return Front().SelectMany(screen => screen.GetComponentsInChildren<UIInput>()).ToList();
	}

	// Puts the text into the front screen's N-th input field (as look numbers them); false when it has none such.
	public static bool Type(string text, int n = 1)
	{
		List<UIInput> fields = Fields();
		if (n < 1 || n > fields.Count) return false;
		fields[n - 1].value = text;
		return true;
	}

	// What the front screen shows: its scripts, the texts of its labels, its input fields and the handlers a tap can name.
	public static string Look()
	{
		StringBuilder sb = new StringBuilder();
		foreach (GameObject screen in Front())
		{
			MonoBehaviour[] scripts = screen.GetComponentsInChildren<MonoBehaviour>();
			sb.AppendLine("screen: " + screen.name + " [" + string.Join(", ", screen.GetComponents<MonoBehaviour>().Select(s => s.GetType().Name)) + "]");
			List<string> texts = Texts(screen);
			if (texts.Count > 0) sb.AppendLine("  texts: " + string.Join(" | ", texts));
			List<string> bars = screen.GetComponentsInChildren<UIProgressBar>().Where(b => b.value < 1f).Select(b => b.transform.parent.name + "/" + b.name + " " + Mathf.RoundToInt(b.value * 100) + "%").ToList();
			if (bars.Count > 0) sb.AppendLine("  bars: " + string.Join(" | ", bars));
			List<string> handlers = scripts.SelectMany(s => Handlers(s.GetType())).Concat(scripts.SelectMany(s => Wired(s.gameObject))).Distinct().ToList();
			if (handlers.Count > 0) sb.AppendLine("  taps: " + string.Join(" ", handlers));
		}
		List<string> lists = Lists().Select(l => l.name + " " + Shows(l)).ToList();
		if (lists.Count > 0) sb.AppendLine("  lists: " + string.Join(" | ", lists));
		List<UIInput> fields = Fields();
		if (fields.Count > 0) sb.AppendLine("  fields: " + string.Join(" | ", fields.Select((f, i) => "#" + (i + 1) + " " + f.name + " \"" + f.value + "\"")));
		return sb.ToString();
	}

	// The rows a recycling list shows, of how many: "rows 1-9 of 60".
	static string Shows(UIDraggablePanel2 list)
	{
		List<int> shown = new List<int>();
		for (ListItemBase item = list.Head; item != null; item = item.Next) shown.Add(((UIListItem)item).Index + 1);
		Vector3 size = list.bounds.size;
		return "rows " + shown.First() + "-" + shown.Last() + " of " + Mathf.RoundToInt((list is UIDraggablePanel3 ? size.x : size.y) / list.ItemSize);
	}

	// The objects holding NAME on the first screen that has any, numbered as "tap NAME N" takes them, with their own texts.
	public static string Look(string name)
	{
		foreach (GameObject screen in Front())
		{
			List<GameObject> holders = Holders(screen, name);
			if (holders.Count > 0)
				return string.Join("\n", holders.Select((go, i) => (i + 1) + ". " + go.name + (go.GetComponents<UIToggle>().Any(t => t.value) ? " (on)" : "") + ": " + string.Join(" | ", RowTexts(go, name))));
		}
		return "no screen has the handler " + name;
	}

	// An object's own texts, else, for a button whose message NAME goes to a row above it, those of the nearest object up to
	// that row that has any.
	static List<string> RowTexts(GameObject go, string name)
	{
		GameObject row = go.GetComponents<UIButtonMessage>().Where(m => m.functionName == name && m.target != null).Select(m => m.target)
			.FirstOrDefault(t => Above(go.transform).Contains(t.transform));
		foreach (Transform t in Above(go.transform))
		{
			List<string> texts = Texts(t.gameObject);
			if (texts.Count > 0 || row == null || t == row.transform) return texts;
		}
		return new List<string>();
	}

	static List<string> Texts(GameObject go)
	{
		return InOrder(go).SelectMany(o => o.GetComponents<UILabel>()).Select(l => l.text).Where(t => !string.IsNullOrEmpty(t)).Distinct().ToList();
	}

	// A handler: a method of the game's own classes with no parameter or one GameObject (the tapped button), not a Unity message.
	static MethodInfo Handler(System.Type type, string name)
	{
		return Methods(type).FirstOrDefault(m => m.Name == name);
	}

	static IEnumerable<string> Handlers(System.Type type)
	{
		return Methods(type).Where(m => m.ReturnType == typeof(void)).Select(m => m.Name);
	}

	static IEnumerable<MethodInfo> Methods(System.Type type)
	{
		for (System.Type t = type; t != null && t.Assembly == typeof(PopupBase).Assembly; t = t.BaseType)
			foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				ParameterInfo[] p = m.GetParameters();
				if (m.IsSpecialName || m.IsGenericMethodDefinition || sMessages.Contains(m.Name) || m.Name.StartsWith("<")) continue;
				if (p.Length == 0 || (p.Length == 1 && p[0].ParameterType == typeof(GameObject))) yield return m;
			}
	}

	// One line of the player's input; returns what to print.
	public static string Line(string line)
	{
		string[] words = line.Trim().Split(new[] { ' ' }, 2);
		string rest = words.Length > 1 ? words[1].Trim() : "";
		int n = 0;
		if (words[0] == "tap" && rest.Length > 0)
		{
			string[] parts = rest.Split(' ');
			if (parts.Length == 2 && (!int.TryParse(parts[1], NumberStyles.None, CultureInfo.InvariantCulture, out n) || n == 0)) n = -1;
			return Tap(parts[0], n) ? null : "no screen has " + (parts.Length == 2 ? parts[1] + " objects holding " : "the handler ") + parts[0];
		}
		if (words[0] == "drag" && rest.Split(' ').Length == 2 && int.TryParse(rest.Split(' ')[1], NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out n))
			return Drag(rest.Split(' ')[0], n) ? null : "no screen has the list " + rest.Split(' ')[0];
		if (words[0] == "type" && words.Length > 1)
		{
			string text = words[1];
			n = 1;
			if (text.StartsWith("#"))
			{
				string[] parts = text.Substring(1).Split(new[] { ' ' }, 2);
				if (!int.TryParse(parts[0], NumberStyles.None, CultureInfo.InvariantCulture, out n)) n = 0;
				text = parts.Length > 1 ? parts[1] : "";
			}
			return Type(text, n) ? null : "the screen has no input field #" + n;
		}
		if (words[0] == "look")
			return rest.Length == 0 ? null : Look(rest);
		return "commands: tap NAME [N], drag LIST ROWS, type [#N] TEXT, look [NAME]";
	}
}

// A player's taps, as the screen would give them: "tap NAME" calls the handler NAME on the front screen, "type TEXT" fills its
// input field, "look" prints it. The front screen is the popup opened last that is still active, else the scene's controllers.
using System;
using System.Collections.Generic;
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

	// The front screen: the popup opened last, else the scene's root objects (those carrying a scene controller).
	public static List<GameObject> Front()
	{
		List<PopupBase> popups = Popups();
		return popups.Count > 0 ? new List<GameObject> { popups[0].gameObject } : SceneRoots();
	}

	static List<GameObject> SceneRoots()
	{
		List<GameObject> roots = UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)).Cast<MonoBehaviour>().Select(mb => mb.transform.root.gameObject).Distinct().ToList();
		List<GameObject> scenes = roots.Where(go => go.GetComponent<SceneManager>() != null).ToList();
		return scenes.Count > 0 ? scenes : roots;
	}

	// Calls the handler on the front screen (its scripts, then those of its children), else on the screens behind it, as a
	// button of that screen would; false when no screen has it.
	public static bool Tap(string name)
	{
		List<GameObject> screens = Popups().Select(p => p.gameObject).ToList();
		screens.AddRange(SceneRoots());
		foreach (GameObject screen in screens)
			foreach (MonoBehaviour mb in screen.GetComponentsInChildren<MonoBehaviour>())
			{
				MethodInfo m = Handler(mb.GetType(), name);
				if (m == null) continue;
				object[] args = m.GetParameters().Length == 0 ? null : new object[] { mb.gameObject };
				try { m.Invoke(mb, args); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
				return true;
			}
		return false;
	}

	// Puts the text into the front screen's first active input field; false when it has none.
	public static bool Type(string text)
	{
		foreach (GameObject screen in Front())
		{
			UIInput input = screen.GetComponentsInChildren<UIInput>().FirstOrDefault();
			if (input == null) continue;
			input.value = text;
			return true;
		}
		return false;
	}

	// What the front screen shows: its scripts, the texts of its labels and the handlers a tap can name.
	public static string Look()
	{
		StringBuilder sb = new StringBuilder();
		foreach (GameObject screen in Front())
		{
			MonoBehaviour[] scripts = screen.GetComponentsInChildren<MonoBehaviour>();
			sb.AppendLine("screen: " + screen.name + " [" + string.Join(", ", screen.GetComponents<MonoBehaviour>().Select(s => s.GetType().Name)) + "]");
			List<string> texts = screen.GetComponentsInChildren<UILabel>().Select(l => l.text).Where(t => !string.IsNullOrEmpty(t)).Distinct().ToList();
			if (texts.Count > 0) sb.AppendLine("  texts: " + string.Join(" | ", texts));
			List<string> handlers = scripts.SelectMany(s => Handlers(s.GetType())).Distinct().ToList();
			if (handlers.Count > 0) sb.AppendLine("  taps: " + string.Join(" ", handlers));
		}
		return sb.ToString();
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
		line = line.Trim();
		if (line.StartsWith("tap "))
			return Tap(line.Substring(4).Trim()) ? null : "no screen has the handler " + line.Substring(4).Trim();
		if (line.StartsWith("type "))
			return Type(line.Substring(5)) ? null : "the screen has no input field";
		if (line == "look")
			return null;
		return "commands: tap NAME, type TEXT, look";
	}
}

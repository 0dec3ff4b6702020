// The host's part: starts the level scene and passes a player's typed commands on to it, one a line.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public static class Program
{
	/// <summary>
	/// Runs one command per input line until standard input ends.
	/// </summary>
	public static void Main()
	{
		Start();
		string line;
		while ((line = Console.ReadLine()) != null)
			Execute(line);
	}

	/// <summary>Builds the scene and runs its first frame.</summary>
	public static void Start()
	{
		Engine.Reset();
		Level.Build();
		Engine.Step(1f / 30);
	}

	public static void Execute(string line)
	{
		// Words split on spaces with empties dropped; a missing argument, such as wait with no
		// number, throws, and the catch below prints it instead of ending the run.
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
			return;
		try
		{
			// wait 2 runs Engine.Run's 30-frame-per-second steps, so 60 frames; for axis, every
			// word between the command and the last forms the name: axis Mouse X 0.5 sets Mouse X
			// to 0.5.
			if (words[0] == "wait")
				Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
			else if (words[0] == "axis")
				CrossPlatformInputManager.SetAxis(string.Join(" ", words[1..^1]), float.Parse(words[^1], CultureInfo.InvariantCulture));
			else if (new[] { "click", "press", "call", "inspect" }.Contains(words[0]))
			{
				var target = GameObject.Find(words[1]);
				if (target == null)
					Console.WriteLine("no object at " + words[1]);
				else if (words[0] == "click")
					Click(target);
				else if (words[0] == "press")
					Press(target);
				else if (words[0] == "call")
					Call(target, words[2], words.Length > 3 ? words[3] : null);
				else
					Inspect(target);
			}
			else
				Console.WriteLine("unknown command: " + words[0]);
		}
		catch (Exception e)
		{
			// Call reaches methods through reflection, which wraps their exceptions, so the inner
			// one is printed.
			if (e is TargetInvocationException)
				e = e.InnerException;
			Console.WriteLine(e.GetType().Name + ": " + e.Message);
		}
	}

	static void Click(GameObject target)
	{
		if (target.activeInHierarchy)
			target.SendMessage("OnMouseUp");
		else
			Console.WriteLine(target.name + " is not active");
	}

	static void Press(GameObject target)
	{
		var button = target.GetComponent<Button>();
		// Checks run in this order and only the first reason is printed; the click listeners run
		// only when none applies.
		string refusal = button == null ? "is not a button"
			: !target.activeInHierarchy ? "is not active"
			: !button.interactable ? "is not interactable"
			: Blocked(target.transform) ? "is blocked by its canvas group" : null;
		if (refusal != null)
			Console.WriteLine(target.name + " " + refusal);
		else
			button.onClick.Invoke();
	}

	static bool Blocked(Transform t)
	{
		// Walks from the button up through every parent; any CanvasGroup on the way with
		// interactable off blocks the press.
		for (; t != null; t = t.parent)
		{
			var group = t.gameObject.GetComponent<CanvasGroup>();
			if (group != null && !group.interactable)
				return true;
		}
		return false;
	}

	/// <summary>A persistent UI listener: a public method of a script on the object, with an optional argument.</summary>
	static void Call(GameObject target, string method, string argument)
	{
		// The first component, in attach order, with a public instance method of that name and the
		// right parameter count wins: none without an argument, one with it.
		foreach (var component in target.GetComponents<MonoBehaviour>())
		{
			var m = component.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance);
			if (m == null || m.GetParameters().Length != (argument == null ? 0 : 1))
				continue;
			m.Invoke(component, argument == null ? null : new[] { Argument(argument, m.GetParameters()[0].ParameterType) });
			return;
		}
		Console.WriteLine(target.name + " has no public method " + method);
	}

	static object Argument(string text, Type type)
	{
		// Plain types such as int or float are converted with the invariant culture; Unity objects
		// are found by name, and for a component type the found object's first match is passed,
		// which may be null.
		if (!typeof(UnityEngine.Object).IsAssignableFrom(type))
			return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		var found = GameObject.Find(text) ?? throw new ArgumentException("no object at " + text);
		return type == typeof(GameObject) ? found : found.GetComponent(type);
	}

	static void Inspect(GameObject target)
	{
		Console.WriteLine(target.name + ": active " + target.activeSelf + ", position " + target.transform.position + ", rotation " + target.transform.rotation);
		var children = Enumerable.Range(0, target.transform.childCount).Select(i => target.transform.GetChild(i).name);
		Console.WriteLine("  children: " + string.Join(", ", children));
		foreach (var component in target.GetComponents<Component>().Where(c => !(c is Transform)))
		{
			var fields = component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)
				.Where(f => f.FieldType != typeof(Button.ButtonClickedEvent))
				.Select(f => f.Name + "=" + Show(f.GetValue(component)));
			if (component is Behaviour behaviour)
				fields = fields.Prepend("enabled=" + behaviour.enabled);
			Console.WriteLine("  " + component.GetType().Name + ": " + string.Join(", ", fields));
		}
	}

	/// <summary>
	/// Arm order matters: Unity objects precede IEnumerable so a destroyed one prints null through
	/// its bool conversion, string precedes it because strings are enumerable, and AnimationClip
	/// needs its own arm as it is no Unity object here.
	/// </summary>
	static string Show(object value) => value switch
	{
		null => "null",
		UnityEngine.Object o => o ? o.name : "null",
		AnimationClip clip => clip.name,
		string s => s,
		IEnumerable list => "[" + string.Join(", ", list.Cast<object>().Select(Show)) + "]",
		IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
		_ => value.ToString()
	};
}

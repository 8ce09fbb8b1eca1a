// The host's part: runs copies of the game and applies typed commands, one a line, as the players' input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Holds the copies named by start lines and turns each typed line into one copy's input or a tick
/// of every copy.
/// </summary>
public class Host
{
	/// <summary>
	/// Starting a name again replaces its entry here, but the earlier copy stays in Engine.All,
	/// which TickAll walks, so it keeps running.
	/// </summary>
	readonly Dictionary<string, Engine> m_Copies = new Dictionary<string, Engine>();
	public Action<string> Say = Console.WriteLine;

	public Host()
	{
		Engine.Reset();
		Scenes.Register();
	}

	public Engine this[string name] => m_Copies[name];

	public void Execute(string line)
	{
		// A quoted run is one word with its quotes trimmed: p1 click "Join game" gives p1, click
		// and Join game, and Join game is also rest.
		List<string> words = Regex.Matches(line, "\"[^\"]*\"|\\S+").Select(m => m.Value.Trim('"')).ToList();
		if (words.Count == 0) return;
		string rest = words.Count > 2 ? string.Join(" ", words.Skip(2)) : "";
		try
		{
			// start takes exactly one name; tick without a count runs one frame.
			if (words[0] == "start" && words.Count == 2) m_Copies[words[1]] = new Engine(words[1]);
			else if (words[0] == "tick") Engine.TickAll(words.Count > 1 ? int.Parse(words[1]) : 1);
			else if (!m_Copies.TryGetValue(words[0], out Engine copy) || words.Count < 2) Say("host: can't read \"" + line + "\"");
			else if (words[1] == "click")
			{
				// Only a button in the copy's last recorded frame can be clicked, so a tick must
				// have drawn it first.
				if (!copy.Click(rest)) Say("host: " + copy.Name + " has no button \"" + rest + "\" on screen");
			}
			else if (words[1] == "type") copy.Type(words[2], string.Join(" ", words.Skip(3)));
			else if (words[1] == "hold") copy.Hold(Enum.Parse<KeyCode>(words[2], true));
			else if (words[1] == "release") copy.Release(Enum.Parse<KeyCode>(words[2], true));
			else if (words[1] == "axis") copy.SetAxis(words[2], float.Parse(words[3], CultureInfo.InvariantCulture));
			else if (words[1] == "mouse") copy.SetMouse(float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture));
			else if (words[1] == "screen") Screen(copy);
			else if (words[1] == "show") Show(copy, rest);
			else Say("host: can't read \"" + line + "\"");
		}
		catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is ArgumentOutOfRangeException)
		{
			// Missing words throw ArgumentOutOfRangeException from the list indexer and unknown
			// key names throw ArgumentException from Enum.Parse, so both land here.
			Say("host: can't read \"" + line + "\": " + ex.Message);
		}
	}

	void Screen(Engine copy)
	{
		Say(copy.Name + " screen" + (copy.CursorLocked ? " (cursor locked):" : ":"));
		foreach (string line in copy.GuiRecord) Say("  " + line);
	}

	void Show(Engine copy, string name)
	{
		// Player/Weapon finds the first object by name, then goes down one child per part; a
		// missing step leaves go null.
		string[] path = name.Split('/');
		GameObject go = copy.Find(path[0]);
		for (int i = 1; i < path.Length && go != null; i++) go = go.transform.FindChild(path[i])?.gameObject;
		if (go == null)
		{
			Say("host: " + copy.Name + " has no object \"" + name + "\"");
			return;
		}
		Say(copy.Name + " " + go.name + ": position " + go.transform.position + ", rotation " + go.transform.rotation + ", tag " + go.tag);
		foreach (Component c in go.GetComponents())
		{
			IEnumerable<string> fields = c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)
				.Select(f => f.Name + "=" + Format(f.GetValue(c)));
			Say("  " + c.GetType().Name + " " + string.Join(", ", fields));
		}
	}

	static string Format(object value)
	{
		// ScriptableObjects open one level into their fields, except GUISkin; lists recurse;
		// floats show two decimals.
		if (value is ScriptableObject so && !(value is GUISkin))
			return "{" + string.Join(", ", so.GetType().GetFields().Select(f => f.Name + "=" + f.GetValue(so))) + "}";
		if (value is IList list) return "[" + string.Join(", ", list.Cast<object>().Select(Format)) + "]";
		return value == null ? "null" : value is float f ? f.ToString("0.00", CultureInfo.InvariantCulture) : value.ToString();
	}
}

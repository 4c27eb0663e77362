// The start: loads the first scene, runs frames and takes the player's (and the server's) commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Reads commands from standard input, runs them against the scene and prints after each one the
/// screen, the new RPCs sent to the server and the new log lines. End of input or the line quit
/// stops the loop.
/// </summary>
public static class Program
{
	/// <summary>
	/// How many server messages and log entries Print has already shown, so that each Print lists
	/// only what is new.
	/// </summary>
	static int printedSent, printedLog;

	public static void Main()
	{
		// Where the stand-in server answers (localhost by default); any other address the game connects to fails.
		uLink.Server.Address = Environment.GetEnvironmentVariable("SERVER_ADDRESS") ?? uLink.Server.Address;
		// The scene gets two frames before the first print, as every known command does in Run.
		Scene.Load();
		Engine.Frame();
		Engine.Frame();
		Print();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.TrimStart(); // a button's text may end in a space
			// Blank lines are skipped without an echo or a print.
			if (line.Length == 0) continue;
			if (line == "quit") break;
			Console.WriteLine("> " + line);
			// A failing command prints its message and the loop goes on; the screen is printed
			// either way.
			try { Run(line); }
			catch (Exception e) { Console.WriteLine("error: " + e.Message); }
			Print();
		}
	}

	static void Run(string line)
	{
		// The first word picks the command and the rest is its argument; words splits that
		// argument once more. For example, "type 2 a b" gives Type(2, "a b").
		var parts = line.Split(new[] { ' ' }, 2);
		string rest = parts.Length > 1 ? parts[1] : "";
		var words = rest.Split(new[] { ' ' }, 2);
		switch (parts[0])
		{
			// A trailing " #n" is split off the text, so "click OK #2" calls Click("OK", 2) while
			// "click OK" calls Click("OK").
			case "click": var nth = Regex.Match(rest, @"^(.*) #(\d+)$"); if (nth.Success) Engine.Click(nth.Groups[1].Value, int.Parse(nth.Groups[2].Value)); else Engine.Click(rest); break;
			case "type": Engine.Type(int.Parse(words[0]), words.Length > 1 ? Unescape(words[1]) : ""); break;
			case "slide": Engine.Slide(int.Parse(words[0]), float.Parse(words[1], CultureInfo.InvariantCulture)); break;
			case "press": Engine.Press(Key(rest)); break;
			// The optional character is the first character of the second word, for example "key A
			// a"; without one it is '\0'.
			case "key": Engine.KeyEvent(Key(words[0]), words.Length > 1 ? words[1][0] : '\0'); break;
			// One frame runs per character, before the usual two frames: "keys abc" runs 3 and
			// then 2 more.
			case "keys": Engine.Keys(rest); for (int i = 0; i < rest.Length; i++) Engine.Frame(); break;
			case "wait": Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture)); break;
			case "server": Send(words[0], words.Length > 1 ? Tokens(words[1]) : new List<string>()); break;
			case "drop": uLink.Server.Drop(); break;
			// An unknown command prints the help and returns before the two frames, so time does
			// not move.
			default: Console.WriteLine("commands: click <text> [#n], type <n> <text>, slide <n> <value>, press <KeyCode>, key <KeyCode> [char], keys <text>, wait <seconds>, server <rpc> <args...>, drop, quit"); return;
		}
		Engine.Frame();
		Engine.Frame();
	}

	/// <summary>
	/// The name is matched case-insensitively, so "return" gives KeyCode.Return; an unknown name
	/// throws and Main prints it as an error.
	/// </summary>
	static KeyCode Key(string name)
	{
		return (KeyCode)Enum.Parse(typeof(KeyCode), name.Trim(), true);
	}

	// The server's answer: the RPC's arguments converted to its parameter types.
	static void Send(string rpc, List<string> tokens)
	{
		// The first method named rpc that carries [RPC], on any MonoBehaviour in the scene, is the
		// one that gets called.
		var method = UnityEngine.Object.FindObjectsOfType(typeof(MonoBehaviour)).Cast<MonoBehaviour>()
			.SelectMany(b => b.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			.FirstOrDefault(m => m.Name == rpc && m.IsDefined(typeof(RPCAttribute), true));
		if (method == null) throw new ArgumentException("no RPC " + rpc);
		// NetworkMessageInfo parameters are left out, so the user types only the other arguments,
		// in parameter order.
		var types = method.GetParameters().Select(p => p.ParameterType).Where(t => t != typeof(uLink.NetworkMessageInfo)).ToArray();
		if (tokens.Count != types.Length) throw new ArgumentException(rpc + " takes " + types.Length + " arguments");
		uLink.Server.Send(1, rpc, types.Select((t, i) => Convert(tokens[i], t)).ToArray());
	}

	/// <summary>
	/// Conversion works as follows. A string is kept as it is. A string[] is split on '|' and any
	/// other array on ',', element by element. Enums are parsed case-insensitively. A Vector3 is
	/// read as three comma-separated floats. Anything else goes through ChangeType with the
	/// invariant culture. For example, "1,2" gives an int[] {1, 2}, "" gives an empty array and
	/// "1.5,0,2" gives a Vector3.
	/// </summary>
	static object Convert(string token, Type type)
	{
		if (type == typeof(string)) return token;
		if (type == typeof(string[])) return token.Length == 0 ? new string[0] : token.Split('|');
		if (type.IsArray)
		{
			var items = token.Length == 0 ? new string[0] : token.Split(',');
			var array = Array.CreateInstance(type.GetElementType(), items.Length);
			for (int i = 0; i < items.Length; i++) array.SetValue(Convert(items[i], type.GetElementType()), i);
			return array;
		}
		if (type.IsEnum) return Enum.Parse(type, token, true);
		if (type == typeof(Vector3)) { var xyz = (float[])Convert(token, typeof(float[])); return new Vector3(xyz[0], xyz[1], xyz[2]); }
		return System.Convert.ChangeType(token, type, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Tokens are split on spaces; a double-quoted token keeps its spaces and gets \n unescaped.
	/// For example, 5 "a b" x gives 5, a b and x. A quote with no closing quote runs to the end of
	/// the text.
	/// </summary>
	static List<string> Tokens(string text)
	{
		var tokens = new List<string>();
		int i = 0;
		while (i < text.Length)
		{
			if (text[i] == ' ') { i++; continue; }
			var token = new StringBuilder();
			if (text[i] == '"')
			{
				for (i++; i < text.Length && text[i] != '"'; i++) token.Append(text[i]);
				i++;
				tokens.Add(Unescape(token.ToString()));
				continue;
			}
			for (; i < text.Length && text[i] != ' '; i++) token.Append(text[i]);
			tokens.Add(token.ToString());
		}
		return tokens;
	}

	static string Unescape(string text)
	{
		// Only the two characters backslash and n are turned into a newline; every other character
		// is kept as it is.
		return text.Replace("\\n", "\n");
	}

	/// <summary>
	/// The screen is printed in full each time, while the sent messages and the log show only the
	/// entries added since the last Print.
	/// </summary>
	static void Print()
	{
		Console.WriteLine("--- screen ---");
		foreach (var drawn in Engine.Drawn) Console.WriteLine(drawn);
		var sent = uLink.Server.Received.Skip(printedSent).ToList();
		printedSent += sent.Count;
		if (sent.Count > 0) Console.WriteLine("--- sent to the server ---");
		foreach (var message in sent) Console.WriteLine(message);
		var log = Engine.Log.Skip(printedLog).ToList();
		printedLog += log.Count;
		if (log.Count > 0) Console.WriteLine("--- log ---");
		foreach (var entry in log) Console.WriteLine(entry);
		Console.WriteLine();
	}
}

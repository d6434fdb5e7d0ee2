/*
 * Builds the scene, runs one frame, then reads commands from standard input until quit or the end
 * of input, printing what each command returns. Run dispatches on the first word: frames and wait
 * drive Engine, move goes to the shared GameController, and call and set find an object by name
 * and act on it through reflection or its UI control. Show prints a snapshot of the player, the
 * active UI, the enemies and the saved game read from Controller. An exception from any command is
 * printed as an error and the loop carries on.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

// The host: builds the scene, runs frames and passes typed commands on, one a line.
public static class Program
{
	public static void Main()
	{
		// Numbers are parsed and printed in the invariant culture, so 0.5 is typed and shown with
		// a dot on every machine; the float.Parse calls that read clip events during Scene.Build
		// depend on this too.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Scene.Build();
		Engine.Run(1);
		Console.WriteLine("Scene " + Scene.Name + " ready. Commands: frames N, wait SECONDS, move X Y, call OBJECT METHOD [ARGS], set OBJECT VALUE, show, quit");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// Text after '#' is dropped and runs of spaces collapse: "move 1  0 # right" gives the
			// words move, 1 and 0.
			string[] words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
			{
				continue;
			}
			if (words[0] == "quit")
			{
				break;
			}
			try
			{
				// Each result either ends with its own newline or is empty, hence Write.
				Console.Write(Run(words));
			}
			catch (Exception e)
			{
				// Invoke wraps a called method's exception in a TargetInvocationException, so the
				// inner message is shown; a missing word also surfaces here as an index error.
				Console.WriteLine("error: " + (e.InnerException ?? e).Message);
			}
		}
		// Saves PlayerPrefs once more on quit or at the end of input.
		PlayerPrefs.Save();
	}

	public static string Run(string[] words)
	{
		switch (words[0])
		{
			case "frames":
				Engine.Run(int.Parse(words[1]));
				return "";
			case "wait":
				// One frame counts as 0.02 seconds: wait 1.5 runs 75 frames, and wait 0.01 rounds
				// to 0 frames.
				Engine.Run(Mathf.RoundToInt(float.Parse(words[1]) / 0.02f));
				return "";
			case "move":
				GameController.SharedController().MoveJoystick(new Vector2(float.Parse(words[1]), float.Parse(words[2])));
				return "";
			case "call":
				return Call(Find(words[1]), words[2], words.Skip(3).ToArray());
			case "set":
				// The remaining words are rejoined with single spaces, so an input field can
				// receive text that contains spaces.
				return Set(Find(words[1]), string.Join(" ", words.Skip(2)));
			case "show":
				return Show();
		}
		return "unknown command: " + words[0] + "\n";
	}

	static GameObject Find(string name)
	{
		// Inactive objects are included; when names repeat, the first object found wins.
		GameObject go = UnityEngine.Object.FindObjectsOfType<Transform>(true).Select(t => t.gameObject).FirstOrDefault(g => g.name == name);
		if (go == null)
		{
			throw new ArgumentException("no object " + name);
		}
		return go;
	}

	// What a button, an animation event or a trigger does: the public method of that name on the
	// object's components (or the object itself), with the typed arguments.
	static string Call(GameObject go, string method, string[] args)
	{
		// The GameObject is tried first, then each component in order; the first method whose name
		// matches and whose parameter count fits is invoked, and no later candidate is tried.
		foreach (object target in go.GetComponents<Component>().Cast<object>().Prepend(go))
		{
			foreach (MethodInfo m in target.GetType().GetMethods().Where(m => m.Name == method))
			{
				ParameterInfo[] ps = m.GetParameters();
				// A method (int a, float b = 1) accepts one or two arguments; any other count
				// skips it.
				if (args.Length > ps.Length || args.Length < ps.Count(p => !p.IsOptional))
				{
					continue;
				}
				// Missing trailing arguments take their declared default values.
				object[] values = ps.Select((p, i) => i < args.Length ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray();
				object result = m.Invoke(target, values);
				if (result is IEnumerator routine)
				{
					((MonoBehaviour)target).StartCoroutine(routine);
				}
				else if (result != null)
				{
					// A non-null return value, such as a bool, is printed; void methods and
					// coroutines print nothing.
					return result + "\n";
				}
				return "";
			}
		}
		return "no method " + method + " on " + go.name + "\n";
	}

	static object Convert(string value, Type type)
	{
		// Enums are parsed by member name, such as kFireball; every other type goes through
		// ChangeType with the invariant culture.
		return type.IsEnum ? Enum.Parse(type, value) : System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
	}

	static string Set(GameObject go, string value)
	{
		// The first control found decides: a Slider, then an InputField, and otherwise a Toggle,
		// which takes true or false.
		if (go.GetComponent<Slider>())
		{
			go.GetComponent<Slider>().value = float.Parse(value);
		}
		else if (go.GetComponent<InputField>())
		{
			// Typing ends the edit.
			go.GetComponent<InputField>().text = value;
			go.GetComponent<InputField>().onEndEdit.Invoke(value);
		}
		else
		{
			go.GetComponent<Toggle>().isOn = bool.Parse(value);
		}
		return "";
	}

	public static string Show()
	{
		KTPlayer player = GameController.SharedController().player;
		string s = "player " + player.transform.position + " " + player.State + (player.IsCub ? " (cub)" : "") + "\n";
		// Empty texts are skipped, and inner newlines become spaces, so each section stays on one
		// line.
		s += "texts: " + string.Join(" | ", Live<Text>().Where(t => t.text != "").Select(t => t.name + " \"" + t.text.Replace("\n", " ") + "\"")) + "\n";
		s += "buttons: " + string.Join(", ", Live<Button>().Select(b => b.name + (b.interactable ? "" : " (off)"))) + "\n";
		// The "0.##" format prints 12.345 as 12.35 and 3 as 3.
		s += "bars: " + string.Join(", ", Live<KTSlider>().Select(b => b.name + " " + b.value.ToString("0.##") + "/" + b.maxValue)
			.Concat(Live<UIProgressBar>().Select(b => b.name + " " + b.fillAmount.ToString("0.##")))) + "\n";
		s += "enemies: " + string.Join(", ", Live<Enemy>().Select(e => e.name + " " + e.transform.position + " " + e.State)) + "\n";
		foreach (Popup popup in Live<Popup>())
		{
			s += "popup: \"" + popup.messageText.text.Replace("\n", " ") + "\"\n";
		}
		// Books are listed by enum name, and family members 1 to 4 by number, each marked friend
		// where that flag is set.
		s += "saved: points " + Controller.GetCurrency() + " (total " + Controller.GetTotalCurrency() + ", level " + Controller.GetLevel() + "); strength/attack/stamina " +
			Controller.GetStrengthPoints() + "/" + Controller.GetAttackPoints() + "/" + Controller.GetStaminaPoints() + "; invincibility/ice ball/fireball/lightening charges " +
			Controller.GetInvincibilites() + "/" + Controller.GetIceBalls() + "/" + Controller.GetFireballs() + "/" + Controller.GetLightenings() + "; books " +
			string.Join(",", Enum.GetValues(typeof(BookType)).Cast<BookType>().Where(Controller.IsBookUnlocked)) + "; family " +
			string.Join(",", Enumerable.Range(1, 4).Where(Controller.IsFamilyMemberUnlocked).Select(n => n + (Controller.IsFamilyFriend(n) ? " friend" : ""))) +
			"; story " + Controller.GetStoryNumber() + "; name " + Controller.GetUserName() + "; music " + Controller.GetMusicValue() + ", sfx " + Controller.GetSFXValue() + "\n";
		return s;
	}

	static T[] Live<T>() where T : Component
	{
		// Without includeInactive, this finds only active objects, so the snapshot lists only what
		// is currently live.
		return UnityEngine.Object.FindObjectsOfType<T>();
	}
}

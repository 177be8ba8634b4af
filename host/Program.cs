// The host program: plays Unity's part for the game's scripts. It builds the scene, runs frames (60 to a
// second of game time, only while a command waits) and turns typed commands into the player's taps and
// presses on the buttons the screen shows. The save folder is the first argument (default ./save).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class Host
{
	public const float FrameTime = 1f / 60;
	static readonly string[] sceneNames = { "title", "menu", "battle", "shop", "loading", "event" };
	public TextWriter Out = Console.Out;
	bool away;	// put away by the phone (pause until resume): it gives the game no frames

	public Host(string saveFolder, int seed)
	{
		Scene.Build(saveFolder, Path.Combine(AppContext.BaseDirectory, "data"), seed);
		Engine.Load();
		Engine.Frame(FrameTime);
	}

	public static int Main(string[] args)
	{
		var host = new Host(args.Length > 0 ? args[0] : "save", Environment.TickCount);
		Console.WriteLine("ready: press, tap, hold, wait, show, pause, resume, quit");
		string line;
		while ((line = Console.ReadLine()) != null)
			if (!host.Run(line)) return 0;
		host.Run("quit");
		return 0;
	}

	/// <summary>Runs one typed command; false once the program has quit.</summary>
	public bool Run(string line)
	{
		int comment = line.IndexOf('#');
		string[] w = (comment < 0 ? line : line.Substring(0, comment)).Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return true;
		try
		{
			switch (w[0])
			{
			case "press": Press(w[1], w.Length > 2 ? w[2] : null); break;
			case "tap": Touch(Num(w[1]), Num(w[2]), FrameTime); break;
			case "hold": Touch(Num(w[1]), Num(w[2]), Num(w[3])); break;
			case "wait": Wait(w.Length > 1 ? Num(w[1]) : 1); break;
			case "show": Out.Write(Show()); break;
			case "pause": away = true; Engine.Send("OnApplicationPause", true); break;
			case "resume": away = false; Engine.Send("OnApplicationPause", false); break;
			case "quit": Engine.Send("OnApplicationQuit"); return false;
			default: Out.WriteLine("unknown command '" + w[0] + "': press, tap, hold, wait, show, pause, resume, quit"); break;
			}
		}
		catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException)
		{
			Out.WriteLine("usage: press Class.Method [arg] | tap x y | hold x y seconds | wait [seconds] | show | pause | resume | quit");
		}
		return true;
	}

	static float Num(string s) { return float.Parse(s, System.Globalization.CultureInfo.InvariantCulture); }

	public void Wait(float seconds)
	{
		if (away) return;
		for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) Engine.Frame(FrameTime);
	}

	/// <summary>The finger on the field at x, y (world units) for the given time, at least a frame.</summary>
	public void Touch(float x, float y, float seconds)
	{
		Input.mousePosition = new Vector3(x, y);
		Input.touching = true;
		Wait(Math.Max(seconds, FrameTime));
		Input.touching = false;
	}

	/// <summary>The buttons the screen shows and no lock icon covers.</summary>
	static IEnumerable<SceneButton> Buttons()
	{
		return Engine.Objects.Select(g => g.GetComponent<SceneButton>())
			.Where(b => b != null && Visible(b.gameObject) && (b.lockIcon == null || !Visible(b.lockIcon)));
	}

	/// <summary>A press on a shown button: calls its script's method, with its argument.</summary>
	public void Press(string target, string arg)
	{
		if (!Buttons().Any(b => b.target == target && b.Arg == arg))
		{
			Out.WriteLine("no button '" + target + (arg == null ? "" : " " + arg) + "' on the screen: show lists the buttons");
			return;
		}
		string[] parts = target.Split('.');
		MonoBehaviour script = Scene.Scripts[parts[0]];
		MethodInfo m = script.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
			.First(x => x.Name == parts[1] && x.GetParameters().Length == (arg == null ? 0 : 1));
		object[] args = arg == null ? null : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, System.Globalization.CultureInfo.InvariantCulture) };
		try { m.Invoke(script, args); }
		catch (TargetInvocationException e) { Out.WriteLine("error: " + target + ": " + e.InnerException.Message); }
	}

	static bool Visible(GameObject g)
	{
		if (!g.activeInHierarchy) return false;
		for (Transform t = g.transform; t != null; t = t.parent)
			if (t.localScale.x == 0 || t.localScale.y == 0) return false;
		return true;
	}

	/// <summary>What the screen shows, and what was heard since the last show.</summary>
	public string Show()
	{
		var s = new StringBuilder();
		Manager mg = Manager.mg;
		BattleManager bm = BattleManager.btlMg;
		s.AppendLine("scene " + mg.sceneId + " (" + sceneNames[Math.Min(mg.sceneId / 10, 5)] + ")");
		s.AppendLine("open: " + string.Join(", ", Scene.Panels.Where(Visible).Select(g => g.name)));
		s.AppendLine("buttons: " + string.Join(", ", Buttons().Select(b => b.target + (b.Arg == null ? "" : " " + b.Arg))));
		string last = null;
		foreach (GameObject g in Engine.Objects)
		{
			Text t = g.GetComponent<Text>();
			if (t == null || t.text.Length == 0 || !Visible(g)) continue;
			string value = System.Text.RegularExpressions.Regex.Replace(t.text, "<[^>]+>", "").Replace("\n", " / ");	// rich-text tags are not seen
			if (g.name == last) s.Append(" " + value);
			else s.Append((last == null ? "" : "\n") + "  " + g.name + ": " + value);
			last = g.name;
		}
		foreach (GameObject g in Engine.Objects)
			if (g.GetComponent<Gauge>() is Gauge gauge && Visible(g) && gauge.scMax > 0)
				s.Append("\n  " + g.name + ": " + Math.Round(100 * gauge.gaugeObj.transform.localScale.x / gauge.scMax) + "%");
		s.AppendLine();
		s.AppendLine("money " + mg.moneyPt + "  purchase points " + mg.purchasePt + "  bombs " + mg.bombNum + "  yon " + mg.yonNum);
		if (mg.sceneId == 20)
		{
			s.AppendLine("battle: base HP " + bm.playerBaseHp + "/" + bm.playerBaseHpMax + "  weapon " + bm.wpIdNow + " "
				+ bm.bltZandan[bm.wpIdNow] + "/" + bm.bltMaxNum[bm.wpIdNow] + (bm.reloadCount[bm.wpIdNow] > 0 ? " reloading" : "")
				+ (Time.timeScale == 0 ? "  paused" : "  running"));
			foreach (GameObject e in GameObject.FindGameObjectsWithTag("Enemy"))
			{
				Enemy en = e.GetComponent<Enemy>();
				s.AppendLine("  enemy " + e.name.Replace("(Clone)", "") + " at " + e.transform.position + " HP " + en.enemyHp + "/" + en.enemyHpMax);
			}
			if (bm.instBlkObj != null) s.AppendLine("  barricade HP " + bm.instBlkObj.GetComponent<ItemBlock>().blkHp);
		}
		AudioSource bgm = SoundManager.smg.audioSource_BGM[0];
		s.AppendLine("music: " + (bgm.isPlaying ? bgm.clip.name : "none"));
		s.AppendLine("heard: " + string.Join(" ", Engine.OneShots));
		Engine.OneShots.Clear();
		s.AppendLine("ads: " + string.Join(", ", AdManager.adMg.showing) + (AdManager.adMg.interstitialNum > 0 ? " | interstitials shown " + AdManager.adMg.interstitialNum : ""));
		return s.ToString();
	}
}

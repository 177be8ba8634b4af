using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// the engine stand-in is one scene per process: tests take turns
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The host's scene on a save folder of its own, driven with the host's frames and commands.
/// What went wrong inside the scripts fails the test.</summary>
public class Play : IDisposable
{
	public readonly string Save;
	public Host Host;
	public readonly StringWriter Out = new StringWriter();

	public Play(string save = null)
	{
		Save = save ?? Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Host = new Host(Save, 3) { Out = Out };
	}

	public static Manager Mg { get { return Manager.mg; } }
	public static BattleManager Bm { get { return BattleManager.btlMg; } }
	public static GameObject[] Enemies { get { return GameObject.FindGameObjectsWithTag("Enemy"); } }

	/// <summary>Runs the commands; any line they print (a refused press, an error) fails the test.</summary>
	public void Do(params string[] lines)
	{
		foreach (string l in lines)
		{
			int at = Out.GetStringBuilder().Length;
			Assert.True(Host.Run(l));
			Assert.Equal("", Out.ToString().Substring(at));
		}
	}

	/// <summary>A press on a button that the screen doesn't show or a lock icon covers.</summary>
	public void Refused(string press)
	{
		int at = Out.GetStringBuilder().Length;
		Host.Run(press);
		Assert.StartsWith("no button", Out.ToString().Substring(at));
	}
	public void Wait(float seconds) { Host.Wait(seconds); }
	public bool Until(Func<bool> done, float seconds)
	{
		for (int i = 0; i < seconds * 60; i++)
		{
			if (done()) return true;
			Host.Wait(Host.FrameTime);
		}
		return done();
	}

	public void ToMenu()
	{
		Do("press Manager.FadeStart 10");
		Wait(1.2f);
	}

	/// <summary>From the title through the menu, the loading and any conversation into the running battle.</summary>
	public void ToBattle(int stage)
	{
		ToMenu();
		Do("press MenuManager.StageSelect " + stage);
		Assert.True(Until(() =>
		{
			if (Mg.sceneId == 50 && !Mg.fadeFlag) Do("press EventManager.EventNext");
			return Bm.gamePlayFlag;
		}, 30));
	}

	/// <summary>Keeps touching the first enemy until it has lost HP.</summary>
	public Enemy HitFirst(float seconds = 10)
	{
		Assert.True(Until(() => Enemies.Length > 0, 15));
		Enemy en = Enemies[0].GetComponent<Enemy>();
		int hp = en.enemyHp;
		Assert.True(Until(() =>
		{
			if (Bm.frCount[Bm.wpIdNow] == 0 && Bm.bltZandan[Bm.wpIdNow] > 0)
				Host.Touch(en.transform.position.x - 0.3f, en.transform.position.y, Host.FrameTime);
			return en.enemyHp < hp;
		}, seconds));
		return en;
	}

	/// <summary>Shoots at the enemies until the battle is over.</summary>
	public void Fight(float seconds = 120)
	{
		Assert.True(Until(() =>
		{
			GameObject e = Enemies.FirstOrDefault();
			if (e != null) Host.Touch(e.transform.position.x - 0.3f, e.transform.position.y, 0.1f);
			return !Bm.gamePlayFlag;
		}, seconds));
	}

	public void Dispose()
	{
		var errors = Engine.Errors.ToList();
		try { Directory.Delete(Save, true); } catch (DirectoryNotFoundException) { }
		Assert.Empty(errors);
	}
}

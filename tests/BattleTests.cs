/*
 * Each test reaches a running battle through the Play helper, sends the host tap, hold and press
 * commands, and advances frames with Wait or Until. It then checks BattleManager, Manager, Enemy
 * and UI state, or the host's Show text. Play.Mg and Play.Bm are static singletons that every test
 * shares. So each setup writes the values it needs, such as clear counts and the barricade flag,
 * before ToBattle reads them at the menu.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Shooting, weapons, enemies, bomb, barricade, pause, tutorial and endless mode.</summary>
public class BattleTests
{
	/// <summary>
	/// The clear count has to be set before ToBattle, because the menu checks its locks on entry.
	/// The default 1 opens stage 2, 35 lets weapons up to 4 be selected, and with 5 weapon 2 is
	/// still locked. Turning blkOnFlag off keeps the barricade offer, which stops time, from
	/// holding up the start.
	/// </summary>
	static Play Stage2(int cleared = 1)
	{
		var p = new Play();
		Play.Mg.totalStageClearNum[0] = cleared;
		Play.Bm.blkOnFlag = false;
		p.ToBattle(2);
		return p;
	}

	/// <summary>
	/// Gives the direction in degrees from Atan2, in (-180, 180]; for example (1, 1) gives 45.
	/// Comparing directions lets the bullet's speed be ignored.
	/// </summary>
	static float Angle(Vector2 v) { return (float)(Math.Atan2(v.y, v.x) * 180 / Math.PI); }

	[Fact]
	public void TouchFiresAtPointWithMagazineFireRateReloadAndHitsPay()
	{
		using (Play p = Stage2())
		{
			BattleManager bm = Play.Bm;
			p.Do("tap 5 -2");
			GameObject blt = GameObject.FindGameObjectsWithTag("Bullet").Single();
			// The bullet leaves from attackerPos plus (1, 3), so its velocity must point from
			// there to the tapped point (5, -2). The angles are compared to 2 decimals.
			Vector2 from = PlayerManager.plMg.attackerPos + new Vector2(1, 3);
			Assert.Equal(Angle(new Vector2(5, -2) - from), Angle(blt.GetComponent<Rigidbody2D>().velocity), 2);
			Assert.Equal(9, bm.bltZandan[0]);
			var icons = ReloadCircle.relMg.GetComponentsInChildren<UnityEngine.UI.Image>().Where(i => i.gameObject.activeSelf);
			Assert.Equal(10, icons.Count());	// one icon a round, lit while loaded
			Assert.Equal(9, icons.Count(i => i.color.r == 1));
			p.Wait(0.5f);
			// From 9 rounds, one second of holding fires four or five more, depending on how the
			// frames fall against the fire interval.
			p.Do("hold 5 -2 1");
			Assert.InRange(bm.bltZandan[0], 4, 5);	// one shot a 0.25 s
			// Two more seconds empty the magazine. The reload then starts without a press: the
			// text reads 0/10 and no icon is lit until the 1.6 s wait refills all ten.
			p.Do("hold 5 -2 2");
			Assert.True(bm.reloadCount[0] > 0);
			Assert.Contains("bltNumText: 0/10", p.Host.Show());
			Assert.Equal(0, icons.Count(i => i.color.r == 1));
			p.Wait(1.6f);
			Assert.Equal(10, bm.bltZandan[0]);
			Assert.Equal(10, icons.Count(i => i.color.r == 1));

			// A crtRate of 0 rules out criticals, so one plain hit costs 4 HP.
			bm.crtRate[0] = 0;
			Enemy en = p.HitFirst();
			Assert.Equal(en.enemyHpMax - 4, en.enemyHp);
			bm.crtRate[0] = 1000;	// every hit a critical one: double damage
			int hp = en.enemyHp;
			p.Until(() => en.enemyHp < hp || en.tag == "Dead", 0.1f);
			p.HitFirst();
			Assert.Equal(hp - 8, en.enemyHp);
			// A critical hit also leaves a crtEf clone in the scene.
			Assert.Contains(Engine.Objects, g => g.name == "crtEf(Clone)");
			// Until calls HitFirst on every poll, so the enemy keeps being shot until its HP is at
			// or below 0. It is then tagged Dead.
			p.Until(() => { p.HitFirst(); return en.enemyHp <= 0; }, 20);
			Assert.Equal("Dead", en.tag);
			Assert.Equal(20 * bm.huntEnNum, bm.addDropMoney);	// level 2: 20 each
			// addMoney is the drop money plus 400, and the kill count in Manager matches
			// huntEnNum. The text shows the sum with a leading plus.
			Assert.Equal(400 + bm.addDropMoney, bm.addMoney);
			Assert.Equal(bm.huntEnNum, Play.Mg.enemyBustNum);
			Assert.Equal("+" + bm.addMoney, bm.addMoneyText.text);
		}
	}

	[Fact]
	public void KnockbackKeepsResistanceAndStopsAtNine()
	{
		using (Play p = Stage2())
		{
			// Waits for the first enemy, then puts it at x 5 so each push shows as a change in x.
			p.Until(() => Play.Enemies.Length > 0, 10);
			Enemy en = Play.Enemies[0].GetComponent<Enemy>();
			en.transform.position = new Vector2(5, en.transform.position.y);
			en.KnockBackStart(en.resiKb, false);
			Assert.Equal(5, en.transform.position.x);	// no more than its resistance: no push
			// With the flag true, a push of 1 moves the enemy one whole unit, from 5 to 6.
			en.KnockBackStart(1, true);
			Assert.Equal(6, en.transform.position.x, 3);
			// From x 6 a push of 10 would reach 16. Instead the position is held at 9, and the
			// shadow's position with it.
			en.KnockBackStart(10, true);
			Assert.Equal(9, en.transform.position.x);
			Assert.Equal(9, en.shadowObj.transform.position.x);
		}
	}

	[Fact]
	public void WeaponsSwitchSpreadExplodeHomeAndFreeze()
	{
		using (Play p = Stage2(35))
		{
			BattleManager bm = Play.Bm;
			// Weapon 3 holds 12 rounds and fires three bullets a shot. So one tap leaves 9 and
			// puts out three bullets 20 degrees apart, and the reload circle shows 12 icons for
			// it.
			p.Do("press BattleManager.WeaponSelect 3");
			Assert.Equal(3, bm.wpIdNow);
			Assert.Contains("bltNumText: 12/12", p.Host.Show());
			p.Do("tap 5 -2");
			// Sorting the z rotations puts the three bullets in order, so the two gaps between
			// neighbours give the spread.
			float[] z = GameObject.FindGameObjectsWithTag("Bullet").Select(b => b.transform.rotation.eulerAngles.z).OrderBy(a => a).ToArray();
			Assert.Equal(3, z.Length);
			Assert.Equal(12, ReloadCircle.relMg.GetComponentsInChildren<UnityEngine.UI.Image>().Count(i => i.gameObject.activeSelf));
			Assert.Equal(20, z[1] - z[0], 2);
			Assert.Equal(20, z[2] - z[1], 2);
			Assert.Equal(9, bm.bltZandan[3]);
			Assert.True(p.Until(() => { p.Do("tap 5 -2"); return bm.bltZandan[3] == 0; }, 5));
			// Firing weapon 0 shows that the switch took effect while weapon 3 lies empty.
			p.Do("press BattleManager.WeaponSelect 0", "tap 5 -2");
			Assert.True(p.Until(() => bm.bltZandan[3] == 12, 3));	// weapon 3 reloaded out of hand
			var icons = ReloadCircle.relMg.GetComponentsInChildren<UnityEngine.UI.Image>().Where(i => i.gameObject.activeSelf);
			Assert.Equal(bm.bltZandan[0], icons.Count(i => i.color.r == 1));	// the icons of the weapon in hand

			// Weapon 1's shot bursts as an exType 1 Explosion that carries bltAtkNum[1].
			p.Do("press BattleManager.WeaponSelect 1", "tap 0 3");
			Assert.True(p.Until(() => Engine.Objects.Any(g => g.GetComponent<Explosion>()?.exType == 1), 3));
			Explosion exp = Engine.Objects.Select(g => g.GetComponent<Explosion>()).First(e => e?.exType == 1);
			Assert.InRange(exp.transform.position.x, 0, 0.5f);	// at the touched point
			Assert.Equal(bm.bltAtkNum[1], exp.atkNum);

			p.Do("press BattleManager.WeaponSelect 2");
			// Weapon 2 is fired only once an enemy exists. The bullet taken from the end of the
			// Bullet list must end in contact with an Enemy, though it was aimed at (0, 4).
			p.Until(() => Play.Enemies.Length > 0, 10);
			p.Do("tap 0 4");
			Bullet homing = GameObject.FindGameObjectsWithTag("Bullet").Last().GetComponent<Bullet>();
			Assert.True(p.Until(() => homing.contactObj != null, 3));
			Assert.Equal("Enemy", homing.contactObj.tag);

			p.Do("press BattleManager.WeaponSelect 4");
			// An unregistered image loads as a blank sprite named after its path, so the
			// thumbnail's sprite name is the path it was loaded from.
			Assert.Equal("Images/iceexp", bm.wpThumObj.GetComponent<UnityEngine.UI.Image>().sprite.name);
			Enemy en = p.HitFirst();
			// Weapon 4's hit freezes the enemy: iceFlag turns on within 1 s, its iceSpd equals the
			// weapon's bltIceSpd, and a Korin2 Explosion is attached as its child.
			Assert.True(p.Until(() => en.iceFlag, 1));
			Assert.Equal(bm.bltIceSpd[4], en.iceSpd);
			Assert.Contains(en.GetComponentsInChildren<Explosion>(), e => e.exType == (int)SearchDatabase.bltdata.Korin2);
		}
	}

	[Fact]
	public void EnemiesSpawnOnLanesHitTheBaseCutInAndDefeat()
	{
		using (Play p = Stage2())
		{
			BattleManager bm = Play.Bm;
			// Stage 2 at difficulty 1 hunts 2 enemies, and both spawn within 10 s.
			Assert.Equal(2, bm.huntClearNum);
			Assert.True(p.Until(() => Play.Enemies.Length == 2, 10));
			foreach (Enemy en in Play.Enemies.Select(e => e.GetComponent<Enemy>()))
			{
				// An enemy jumps in. Once jumpFlag is off, it must stand exactly at its lane's y
				// from lineY.
				p.Until(() => !en.jumpFlag, 3);
				Assert.Equal(bm.lineY[en.lineNum], en.transform.position.y);	// lands on its lane
			}
			p.Wait(0.5f);
			Assert.Empty(GameObject.FindGameObjectsWithTag("EnemyBase"));	// spawner done

			// No shots are fired, so the enemies reach the base, and the first hit leaves 89.
			Assert.True(p.Until(() => bm.playerBaseHp < bm.playerBaseHpMax, 60));
			Assert.Equal(89, bm.playerBaseHp);	// atk 10 at level 2
			// Below 50 HP the pinch cut-in stops time and gives way after about 2 s. The base is
			// then worn to 0, which ends the battle as a loss.
			Assert.True(p.Until(() => Attacker.atkMg.pinchinFlag, 60));
			Assert.True(bm.playerBaseHp < 50);
			Assert.Equal(0, Time.timeScale);
			p.Wait(2.1f);
			Assert.Equal(1, Time.timeScale);
			Assert.True(p.Until(() => !bm.gamePlayFlag, 120));
			Assert.Equal(0, bm.playerBaseHp);
			Assert.False(bm.winFlag);
			// Three seconds after the loss the result plate shows with no next button, and the
			// clear count stays at 1.
			p.Wait(3);
			Assert.True(ResultManager.rsltMg.rsltPlateObj.activeSelf);
			Assert.False(ResultManager.rsltMg.nextBtnObj.activeSelf);
			Assert.Equal(1, Play.Mg.totalStageClearNum[0]);
		}
	}

	[Fact]
	public void BombBlastsAllEnemiesSpendsOwnedAndKeepsTheLimits()
	{
		using (Play p = Stage2())
		{
			BattleManager bm = Play.Bm;
			Assert.Equal(3, bm.bombBtlMax);	// fewer owned than 5
			Assert.True(p.Until(() => Play.Enemies.Length == 2, 10));
			// Of two presses in a row, only one bomb is spent: bombNum falls from 3 to 2 and
			// bombBtlNum counts 1 use.
			p.Do("press BattleManager.BombShoot", "press BattleManager.BombShoot");
			Assert.Equal(2, Play.Mg.bombNum);	// one at a time
			Assert.Equal(1, bm.bombBtlNum);
			Assert.Contains("bombNumText: 2/3", p.Host.Show());
			p.Wait(0.1f);
			Assert.Equal(0, Time.timeScale);	// cut-in
			Assert.True(p.Until(() => !bm.gamePlayFlag, 6));
			Assert.True(bm.winFlag);	// both blown away
			// Building a new Host on the same folder reloads the prefs from disk.
			p.Host = new Host(p.Save, 3);
			Assert.Equal(2, Play.Mg.bombNum);	// the spent bomb is saved
		}
		using (var p = new Play())
		{
			Play.Mg.bombNum = 9;
			Play.Mg.totalStageClearNum[0] = 1;
			Play.Bm.blkOnFlag = false;
			p.ToBattle(2);
			Assert.Equal(5, Play.Bm.bombBtlMax);
			// With bombBtlNum at the cap of 5 uses, a further press starts no bomb, and none of
			// the 9 owned is spent.
			Play.Bm.bombBtlNum = 5;
			p.Do("press BattleManager.BombShoot");
			Assert.False(Play.Bm.bombFlag);
			Assert.Equal(9, Play.Mg.bombNum);
		}
		using (var p = new Play())
		{
			p.ToBattle(1);
			p.Do("press BattleManager.BombShoot");
			Assert.True(Play.Bm.bombFlag);	// the tutorial's bomb is free
			Assert.Equal(3, Play.Mg.bombNum);
		}
	}

	[Fact]
	public void BarricadeIsOfferedUsedHitAndBroken()
	{
		using (var p = new Play())
		{
			// The barricade flag is left on here, so entering stage 2 brings up the item window
			// with time stopped.
			Play.Mg.totalStageClearNum[0] = 1;
			p.ToBattle(2);
			Assert.True(Play.Bm.itemChkWinObj.activeSelf);
			Assert.Equal(0, Time.timeScale);
			// Choosing 1 places the barricade and spends one yon, from 7 to 6. The enemy then
			// strikes it for 11 instead of the base, which keeps full HP, until it breaks and
			// instBlkObj becomes null.
			p.Do("press BattleManager.ItemCheckWindowClose 1");
			p.Wait(0.5f);
			ItemBlock blk = Play.Bm.instBlkObj.GetComponent<ItemBlock>();
			Assert.Equal(100, blk.blkHp);
			Assert.Equal(6, Play.Mg.yonNum);
			Assert.True(p.Until(() => blk.blkHp < 100, 60));
			Assert.Equal(89, blk.blkHp);
			Assert.Equal(100, Play.Bm.playerBaseHp);
			Assert.True(p.Until(() => Play.Bm.instBlkObj == null, 120));
		}
	}

	[Fact]
	public void PauseResumeAndRetire()
	{
		using (Play p = Stage2(5))
		{
			p.Until(() => Play.Enemies.Length > 0, 10);
			p.Refused("press BattleManager.WeaponSelect 2");	// under its lock icon
			Assert.Equal(0, Play.Bm.wpIdNow);
			// While paused, a banner ad and the pause panel show, and holding, weapon switching
			// and bombs have no effect. The enemy stays put, the magazine stays at 10, weapon 0
			// stays in hand and 3 bombs remain.
			p.Do("press BattleManager.GamePause");
			Assert.Contains("ads: banner", p.Host.Show());
			Assert.Contains("pausePl", p.Host.Show());
			Vector3 at = Play.Enemies[0].transform.position;
			p.Do("hold 5 -2 1", "press BattleManager.WeaponSelect 1", "press BattleManager.BombShoot");
			Assert.Equal(at.x, Play.Enemies[0].transform.position.x);
			Assert.Equal(10, Play.Bm.bltZandan[0]);
			Assert.Equal(0, Play.Bm.wpIdNow);
			Assert.Equal(3, Play.Mg.bombNum);
			// Resuming restores time and empties the ad line. Retiring from the pause ends the
			// battle at once and drops the panel; after 3 s the lose text and the result plate
			// show.
			p.Do("press BattleManager.GamePlayBack");
			Assert.Equal(1, Time.timeScale);
			Assert.DoesNotContain("pausePl", p.Host.Show());
			Assert.Contains("ads: \n", p.Host.Show());
			p.Do("press BattleManager.GamePause", "press BattleManager.GameRetire");
			Assert.False(Play.Bm.gamePlayFlag);
			Assert.DoesNotContain("pausePl", p.Host.Show());
			p.Wait(3);
			Assert.Contains("loseTxt", string.Join(" ", Engine.Objects.Select(g => g.name)));
			Assert.True(ResultManager.rsltMg.rsltPlateObj.activeSelf);
			Assert.Contains("ads: \n", p.Host.Show());
		}
	}

	[Fact]
	public void TutorialHintsOnStageOneDifficultyOne()
	{
		using (var p = new Play())
		{
			// Stage 1 at the default difficulty 1 starts the tutorial with five hint buttons shown
			// as question marks.
			p.ToBattle(1);
			Assert.True(Play.Bm.tutoOnFlag);
			Assert.Contains("tapBtnTxt: ？ ？ ？ ？ ？", p.Host.Show());
			// Opening hint 0 stops time, so a press on hint 1 in the meantime leaves its button in
			// place. Closing the window restarts time, and hint 0's button is gone, leaving four.
			p.Do("press TutorialManager.TutoBtnTap 0");
			Assert.Contains("btlMesText: 霊華道士の心得★その1", p.Host.Show().Replace("<color=yellow>", "").Replace("</color>", ""));
			Assert.Equal(0, Time.timeScale);
			p.Do("press TutorialManager.TutoBtnTap 1");	// paused: ignored
			Assert.True(TutorialManager.tuMg.tapBtn[1].activeSelf);
			p.Do("press BattleManager.BtlMesWindowClose");
			Assert.Equal(1, Time.timeScale);
			Assert.Contains("tapBtnTxt: ？ ？ ？ ？\n", p.Host.Show());
			// After 0.5 s the barricade stands while yonNum keeps its 7, and Fight then clears the
			// stage.
			p.Wait(0.5f);
			Assert.NotNull(Play.Bm.instBlkObj);
			Assert.Equal(7, Play.Mg.yonNum);	// the tutorial's barricade is free
			p.Fight();
			Assert.Equal(0, Play.Bm.addDropMoney);	// and its enemies pay nothing
		}
	}

	[Fact]
	public void EndlessModeWavesTextsBestWaveAndMoney()
	{
		using (var p = new Play())
		{
			// Four clears keep the endless mode locked. After setting 5, a trip to scene 30 and
			// back makes the menu check its locks again.
			Play.Mg.totalStageClearNum[0] = 4;
			Play.Bm.blkOnFlag = false;
			p.ToMenu();
			p.Refused("press MenuManager.SuvModeStart");	// locked below 5 clears
			Assert.Equal(10, Play.Mg.sceneId);
			Play.Mg.totalStageClearNum[0] = 5;
			p.Do("press Manager.FadeStart 30");
			p.Wait(1.2f);
			p.ToMenu();
			// Endless mode is gameMode 1 and names waves instead of stages; one kill pays 20.
			p.Do("press MenuManager.SuvModeStart");
			Assert.True(p.Until(() => Play.Bm.gamePlayFlag, 5));
			Assert.Equal(1, Play.Bm.gameMode);
			Assert.Contains("stageNumText: Wave.1", p.Host.Show());
			Assert.Contains("enNumText: Next:", p.Host.Show());
			Enemy en = p.HitFirst();
			p.Until(() => { p.HitFirst(); return en.enemyHp <= 0; }, 20);
			Assert.Equal(20, Play.Bm.addMoney);
			Assert.True(p.Until(() => Play.Bm.waveNum == 2, 20));
			Assert.Contains("stageNumText: Wave.2", p.Host.Show());
			// Reads the seconds after the five-character prefix Next: of enNumText. One second of
			// waiting should lower the number by about 1.
			Func<float> next = () => float.Parse(Play.Bm.enNumText.text.Substring(5), System.Globalization.CultureInfo.InvariantCulture);
			float before = next();
			p.Wait(1);
			Assert.Equal(before - 1, next(), 1);	// one count, not one a wave
			Assert.Equal(1, Play.Bm.clearWaveMaxNum[0]);
			// Retiring after wave 1 keeps the 3000 starting money plus the 20 earned and shows
			// wave 1 as reached. The best wave is saved and survives the reload.
			p.Do("press BattleManager.GamePause", "press BattleManager.GameRetire");
			p.Wait(4);
			Assert.Equal(3020, Play.Mg.moneyPt);	// past wave 1: the money is kept
			Assert.Contains("rstStageText: 1", p.Host.Show());
			p.Host = new Host(p.Save, 3);
			Assert.Equal(1, Play.Bm.clearWaveMaxNum[0]);
		}
	}
}

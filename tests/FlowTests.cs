/*
 * These tests drive the game between scenes by sceneId: title 0, menu 10, battle 20, shop 30 and
 * conversation 50. They move through button presses and timed fades and read the host's Show text.
 * They also check that Manager and BattleManager load the prefs file, with comma-separated arrays
 * and defaults for missing keys. Finally, they check that the game writes the file again on quit
 * and on pause.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Start, menu, stage start, conversations, the win and its buttons, saving, message windows.</summary>
public class FlowTests
{
	[Fact]
	public void StartShowsTitleCountsStagesAndLoadsTheSave()
	{
		// The save folder is filled in before Play starts, so the game loads these values at
		// start. Play's Dispose deletes the folder afterwards.
		string save = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(save);
		File.WriteAllText(Path.Combine(save, "playerprefs.json"),
			"{\"moneypt\":\"1234\",\"totalstageclearnum\":\"7,0,0\",\"weaponlv\":\"3,1,1,1,2\"}");
		using (var p = new Play(save))
		{
			Assert.Equal(0, Play.Mg.sceneId);
			Assert.Contains("open: titleScn\n", p.Host.Show());
			Assert.Equal(40, Play.Mg.totalStageNum);
			Assert.Equal(1234, Play.Mg.moneyPt);
			Assert.Equal(new[] { 7, 0, 0 }, Play.Mg.totalStageClearNum);
			Assert.Equal(new[] { 3, 1, 1, 1, 2 }, Play.Bm.weaponLv);
			Assert.Equal(3, Play.Mg.bombNum);	// missing keys: defaults
			Assert.Equal(new[] { 0, 0, 0 }, Play.Bm.clearWaveMaxNum);
		}
	}

	[Fact]
	public void TitleFadesIntoMenuWithProgressLocksAndBanner()
	{
		using (var p = new Play())
		{
			// With all 40 stages cleared on difficulty 1, difficulty 2 and the endless mode unlock
			// while difficulty 3 stays locked. The menu shows the default 3000 money and 7 of 9
			// yon.
			Play.Mg.totalStageClearNum[0] = 40;
			Play.Bm.clearWaveMaxNum[0] = 6;
			// FadeStart 10 leads to the menu only after the fade, so the scene changes somewhere
			// between 0.3 s and 1.2 s.
			p.Do("press Manager.FadeStart 10");
			p.Wait(0.3f);
			Assert.Equal(0, Play.Mg.sceneId);	// still fading out
			p.Wait(0.9f);
			string show = p.Host.Show();
			Assert.Equal(10, Play.Mg.sceneId);
			Assert.Contains("stageNumText: 40/40", show);
			Assert.Contains("waveMaxNumText: 6", show);
			Assert.Contains("yonNumText: 7/9", show);
			Assert.Contains("moneyText: 3000", show);
			Assert.Contains("stageNo: 1 2 3", show);
			Assert.Contains("lockDifIcon_3", show);
			Assert.DoesNotContain("lockDifIcon_2", show);
			Assert.DoesNotContain("suvLock", show);
			Assert.Contains("music: bgm_1", show);
			Assert.Contains("ads: banner", show);
			Assert.True(MenuManager.mnMg.bgScr.scrFlag);
			Assert.False(Play.Mg.fadeFlag);
		}
	}

	[Fact]
	public void MenuDifficultyYonSwitchAndStatusPanel()
	{
		using (var p = new Play())
		{
			p.ToMenu();
			// Difficulty 2 is locked with no clears. After 40 clears, the menu is left for scene
			// 30 and entered again before difficulty 2 opens.
			p.Refused("press MenuManager.DiffSelect 2");	// under its lock icon
			Assert.Equal(1, Play.Bm.difficulty);
			Play.Mg.totalStageClearNum[0] = 40;
			p.Do("press Manager.FadeStart 30");
			p.Wait(1.2f);
			p.ToMenu();	// the locks are checked again
			p.Do("press MenuManager.DiffSelect 2");
			Assert.Equal(2, Play.Bm.difficulty);
			// Progress is kept per difficulty: difficulty 2 shows 0 of 40 cleared and only stage 1
			// open.
			Assert.Contains("stageNumText: 0/40", p.Host.Show());
			Assert.Contains("stageNo: 1\n", p.Host.Show());

			// The yon switch toggles blkOnFlag and its ON/OFF text. With yonNum 0, two presses
			// still leave it off.
			p.Do("press MenuManager.ItemYonOnOffBtn");
			Assert.False(Play.Bm.blkOnFlag);
			Assert.Contains("yonOnOffText: OFF", p.Host.Show());
			p.Do("press MenuManager.ItemYonOnOffBtn");
			Assert.True(Play.Bm.blkOnFlag);
			Play.Mg.yonNum = 0;
			p.Do("press MenuManager.ItemYonOnOffBtn", "press MenuManager.ItemYonOnOffBtn");
			Assert.False(Play.Bm.blkOnFlag);	// no yon: always off

			// The status panel line includes the 12 defeats set here.
			Play.Mg.enemyBustNum = 12;
			p.Do("press MenuManager.StatusPanelOpen");
			string show = p.Host.Show();
			Assert.Contains("statusPanel", show);
			Assert.Contains("基地HP 100 / ヨンHP 100 / 武器Lv 1 1 1 1 1 / 撃破数 12", show);
			p.Do("press MenuManager.StatusPanelClose");
			Assert.DoesNotContain("statusPanel", p.Host.Show());
		}
	}

	[Fact]
	public void StageStartLoadsThenTalksOnlyBeforeUnclearedStage()
	{
		using (var p = new Play())
		{
			p.ToMenu();
			p.Refused("press MenuManager.StageSelect 2");	// not open yet
			Assert.Equal(10, Play.Mg.sceneId);
			// Selecting stage 1 shows the loading screen for 1.5 s, with the background scroll
			// stopped and a medium ad. An uncleared stage then opens its conversation, scene 50.
			p.Do("press MenuManager.StageSelect 1");
			p.Wait(0.75f);
			string show = p.Host.Show();
			Assert.Contains("open: loadScn", show);
			Assert.Contains("loadGge: 5", show);	// half of 1.5 s
			Assert.Contains("ads: medium", show);
			Assert.False(MenuManager.mnMg.bgScr.scrFlag);
			p.Wait(1);
			Assert.Equal(50, Play.Mg.sceneId);
			Assert.Contains("eventText: 大変！", p.Host.Show());
		}
		using (var p = new Play())
		{
			// With stage 1 cleared, the same press leads to the battle with no conversation.
			Play.Mg.totalStageClearNum[0] = 1;
			p.ToMenu();
			p.Do("press MenuManager.StageSelect 1");
			p.Wait(2);
			Assert.Equal(20, Play.Mg.sceneId);	// cleared: straight into the battle
		}
	}

	[Fact]
	public void ConversationWalksRowsByNextIdThenFadesIntoBattle()
	{
		using (var p = new Play())
		{
			p.ToMenu();
			p.Do("press MenuManager.StageSelect 1");
			p.Wait(2);
			// The conversation starts at row 1, and each EventNext moves to the next row; after
			// row 3 it fades into the stage 1 battle. The speaking character's image is at full
			// brightness and the other at half.
			Assert.Equal(1, EventManager.evMg.eventListNow.eventID);
			Assert.Equal("Images/chara_0", EventManager.evMg.charImg[0].sprite.name);
			Assert.Equal(1f, EventManager.evMg.charImg[0].color.r);	// charID 1 speaks
			Assert.Equal(0.5f, EventManager.evMg.charImg[1].color.r);
			p.Do("press EventManager.EventNext");
			Assert.Equal(2, EventManager.evMg.eventListNow.eventID);
			p.Do("press EventManager.EventNext");
			Assert.Equal(3, EventManager.evMg.eventListNow.eventID);
			p.Do("press EventManager.EventNext");
			Assert.True(Play.Mg.fadeFlag);
			p.Wait(1);
			Assert.Equal(20, Play.Mg.sceneId);
			Assert.Equal(1, Play.Bm.stageNum);
		}
	}

	[Fact]
	public void WinOnStage40GoesToEndingThenMenu()
	{
		using (var p = new Play())
		{
			// Stage 40 needs 39 clears. Setting each enemy's HP to 1 lets the battle end within
			// 180 s.
			Play.Mg.totalStageClearNum[0] = 39;
			Play.Bm.blkOnFlag = false;
			p.ToBattle(40);
			Assert.True(p.Until(() =>
			{
				GameObject e = Play.Enemies.FirstOrDefault();
				if (e != null)
				{
					e.GetComponent<Enemy>().enemyHp = 1;	// one hit each
					p.Host.Touch(e.transform.position.x - 0.3f, e.transform.position.y, 0.1f);
				}
				return !Play.Bm.gamePlayFlag;
			}, 180));
			Assert.True(Play.Bm.winFlag);
			Assert.True(p.Until(() => ResultManager.rsltMg.backBtnObj.activeInHierarchy, 10));
			// After the last stage, the back button leads to the ending conversation, with stageID
			// -1 and bgm_6. Three rows later the loading screen shows, and the menu returns.
			p.Do("press ResultManager.BackBtn");
			p.Wait(2);
			Assert.Equal(50, Play.Mg.sceneId);
			Assert.Equal(-1, EventManager.evMg.eventListNow.stageID);
			Assert.Contains("music: bgm_6", p.Host.Show());
			p.Do("press EventManager.EventNext", "press EventManager.EventNext", "press EventManager.EventNext");
			Assert.True(Play.Mg.loadScnObj.activeSelf);
			p.Wait(1.6f);
			Assert.Equal(10, Play.Mg.sceneId);
			Assert.Contains("music: bgm_1", p.Host.Show());	// the ending's music stopped at the loading
		}
	}

	[Fact]
	public void WinShowsResultRecordsFirstClearAndButtonsLead()
	{
		using (var p = new Play())
		{
			// Stage 1's first clear raises the money from the 3000 start to 3350 and the clear
			// count to 1.
			p.ToBattle(1);
			p.Fight();
			Assert.True(Play.Bm.winFlag);
			p.Wait(3);
			string show = p.Host.Show();
			Assert.Contains("rsltPlate", show);
			Assert.Contains("rstMoneyTitleText: 初回クリア報酬", show);
			Assert.Contains("rstMoneySpText: 350", show);	// 120 + 230 on the first clear
			Assert.Contains("nextBtnTxt", show);
			Assert.Contains("shopBtnTxt", show);
			Assert.Equal(1, Play.Mg.totalStageClearNum[0]);
			Assert.Equal(3350, Play.Mg.moneyPt);

			// Retry loads the stage again. A replay skips the conversation and the bonus, paying
			// only 120.
			p.Do("press ResultManager.RetryBtn");
			Assert.True(Play.Mg.loadScnObj.activeSelf);
			p.Wait(2);
			Assert.Equal(20, Play.Mg.sceneId);	// cleared: no conversation again
			Assert.Equal(120, Play.Bm.addClearMoney);	// replay: no first-clear bonus
			p.Wait(2);
			p.Do("press BattleManager.GamePause", "press BattleManager.GameRetire");
			p.Wait(3);
			// Next leads from stage 1 to stage 2. Declining the barricade with 0 and retiring
			// loses there, so the next button is hidden and the shop button opens scene 30.
			p.Do("press ResultManager.NextStageBtn");
			p.Wait(2);
			Assert.Equal(2, Play.Bm.stageNum);
			Assert.Equal(20, Play.Mg.sceneId);
			p.Wait(2);
			p.Do("press BattleManager.ItemCheckWindowClose 0", "press BattleManager.GamePause", "press BattleManager.GameRetire");
			p.Wait(3);
			Assert.False(Play.Mg.totalStageClearNum[0] >= 2);
			Assert.False(ResultManager.rsltMg.nextBtnObj.activeSelf);	// lost on a stage not cleared
			p.Do("press ResultManager.ToShopBtn");
			p.Wait(2);
			Assert.Equal(30, Play.Mg.sceneId);
		}
	}

	[Fact]
	public void QuitSavesAndRestartRestoresWithTimeAwayOffCooldowns()
	{
		using (var p = new Play())
		{
			p.ToMenu();
			// MoneyPlus raises 3000 to 3500, and quit saves and returns false. The quit time is
			// stored in units of 100 ns, so subtracting 3600 × 10^7 makes the save look an hour
			// old, and the restart measures about 3600 s away.
			Play.Mg.MoneyPlus(500);
			Play.Mg.totalStageClearNum[0] = 3;
			Play.Mg.acceptTwWait = 1;
			Assert.False(p.Host.Run("quit"));
			string file = Path.Combine(p.Save, "playerprefs.json");
			string json = File.ReadAllText(file);
			long quit = long.Parse(System.Text.RegularExpressions.Regex.Match(json, "\"datetimeappquit\":\"(\\d+)\"").Groups[1].Value);
			File.WriteAllText(file, json.Replace(quit.ToString(), (quit - 3600L * 10000000).ToString()));

			// The restart keeps acceptTwWait and takes the hour away off the cooldown shown in
			// twComTxt.
			p.Host = new Host(p.Save, 3) { Out = p.Out };
			Assert.Equal(3500, Play.Mg.moneyPt);
			Assert.Equal(3, Play.Mg.totalStageClearNum[0]);
			Assert.Equal(1, Play.Mg.acceptTwWait);
			Assert.InRange(Play.Mg.dateTimeAppDiffe, 3600, 3602);
			Assert.StartsWith("2時0分0", Play.Mg.twComTxt.text);	// 3 h cooldown less 1 h away

			// A pause command saves as well. The later change of moneyPt to 1 is not in the file,
			// so the reload brings back 3500.
			p.Do("pause");	// the phone puts the game away: saved too
			Play.Mg.moneyPt = 1;
			p.Host = new Host(p.Save, 3) { Out = p.Out };
			Assert.Equal(3500, Play.Mg.moneyPt);
		}
	}
}

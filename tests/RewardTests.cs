/*
 * Runs a Play session from the menu to check rewards. It covers the tweet window's share,
 * screenshot and bomb grant with its cooldown, and the ad reward window's cooldown. It also checks
 * the ad spot each screen shows and the caps on money and purchase points.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The tweet reward, the ad reward window and the ad spots, the money caps.</summary>
public class RewardTests
{
	[Fact]
	public void TweetPostsShareAndGivesOneBombPerCooldown()
	{
		using (var p = new Play())
		{
			p.ToMenu();
			p.Do("press Manager.TwitterWindowOpen");
			Assert.Contains("twMesTxt: 今なら七星剣貰えるってさ", p.Host.Show());
			// Console output goes to a StringWriter so the printed share lines can be counted, and
			// the finally puts it back even when an assert fails.
			TextWriter stdout = Console.Out;
			var shared = new StringWriter();
			Console.SetOut(shared);
			try
			{
				p.Do("press Manager.TwitterOpen");
				// The screenshot image is up right after the press and gone within 0.1 seconds.
				Assert.True(Play.Mg.ssImgObj.activeSelf);
				p.Wait(0.1f);
				Assert.False(Play.Mg.ssImgObj.activeSelf);
				Assert.Equal("screenShot.png", Application.lastScreenshot);
				Assert.Contains("share (Twitter): キョンシーと大乱闘アプリ！", shared.ToString());
				p.Wait(5);
				Assert.Equal(4, Play.Mg.bombNum);
				Assert.Contains("mesComTxt: つぶやきサンキュ！", p.Host.Show());
				p.Wait(1);
				Assert.StartsWith("2時59分", Play.Mg.twComTxt.text);
				p.Do("press Manager.MessageWindowClose");
				Assert.False(Play.Mg.messWinObj.activeSelf);
				// A second tweet inside the cooldown still shares, giving two share lines, but
				// bombNum stays at 4.
				p.Do("press Manager.TwitterWindowOpen", "press Manager.TwitterOpen");
				p.Wait(5.1f);
				Assert.Equal(4, Play.Mg.bombNum);	// cooling down
				Assert.Equal(2, shared.ToString().Split("share (").Length - 1);
			}
			finally { Console.SetOut(stdout); }
			p.Do("press Manager.TwitterWindowOpen");
			Assert.Contains("twMesTxt: よかったら、あたしと…", p.Host.Show());
		}
	}

	[Fact]
	public void AdRewardWindowAndAdSpotsPerScreen()
	{
		using (var p = new Play())
		{
			Assert.Contains("ads: \n", p.Host.Show());	// title
			p.ToMenu();
			Assert.Contains("ads: banner", p.Host.Show());
			p.Do("press Manager.MaioAdWindowOpen");
			Assert.Contains("maioTxt: 動画を最後まで見ると / 3個の宝珠を", p.Host.Show());
			p.Do("press Manager.MaioAdWindowClose");
			Assert.False(Play.Mg.maioPlayWin.activeSelf);
			// With acceptWait at 1, the next open is refused, as the assert below checks.
			Play.Mg.acceptWait = 1;
			p.Do("press Manager.MaioAdWindowOpen");
			Assert.False(Play.Mg.maioPlayWin.activeSelf);	// cooling down
			p.Wait(1);
			Assert.StartsWith("あと9分", Play.Mg.maioComTxt.text);
			Assert.Equal(0, Play.Mg.purchasePt);	// the stand-in pays nothing
		}
	}

	[Fact]
	public void MoneyAndPurchasePointsStopAtTheirCap()
	{
		using (var p = new Play())
		{
			// 20,000,000 overshoots the cap, so moneyPt ends at moneyPtMax rather than the sum.
			Play.Mg.MoneyPlus(20000000);
			Assert.Equal(Play.Mg.moneyPtMax, Play.Mg.moneyPt);
			// Purchase points stop at the same moneyPtMax.
			Play.Mg.PurPointPlus(20000000);	// a test's own call
			Assert.Equal(Play.Mg.moneyPtMax, Play.Mg.purchasePt);
		}
	}
}

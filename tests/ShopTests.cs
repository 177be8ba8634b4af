/*
 * Opens the shop scene from the menu with a chosen number of cleared stages, then presses shop
 * buttons through Play. It checks prices, levels, money spent, refusal messages and lock icons.
 */
using UnityEngine;
using Xunit;

/// <summary>The shop: categories, weapon levels, base upgrades, purchase-point items, locks, windows.</summary>
public class ShopTests
{
	/// <summary>
	/// The stage clears are set before ToMenu so that they are in place when the shop opens.
	/// FadeStart 30 needs the 1.2 second wait before sceneId reads 30, and the caller disposes the
	/// returned Play.
	/// </summary>
	static Play Shop(int cleared = 0)
	{
		var p = new Play();
		Play.Mg.totalStageClearNum[0] = cleared;
		p.ToMenu();
		p.Do("press Manager.FadeStart 30");
		p.Wait(1.2f);
		Assert.Equal(30, Play.Mg.sceneId);
		return p;
	}

	/// <summary>
	/// Refusals and limits are reported in this message text.
	/// </summary>
	static string Mes() { return ShopManager.spMg.shopMesText.text; }

	[Fact]
	public void CategoriesAndWeaponLevelUpWithPriceCapsAndRefusals()
	{
		using (Play p = Shop())
		{
			ShopManager sp = ShopManager.spMg;
			Assert.Equal(1, AdManager.adMg.interstitialNum);
			// With no stages cleared, weapon icons 1 to 4 are all locked.
			Assert.Contains("lockShopIcon_1, lockShopIcon_2, lockShopIcon_3, lockShopIcon_4", p.Host.Show());
			p.Do("press ShopManager.CateChange 1");
			Assert.True(sp.bsIconObj.activeSelf);
			Assert.False(sp.wpIconObj.activeSelf);
			p.Do("press ShopManager.CateChange 2");
			Assert.True(sp.moIconObj.activeSelf);
			p.Do("press ShopManager.CateChange 0", "press ShopManager.WpLvUpWinOpen 0");
			string show = p.Host.Show();
			Assert.Contains("nameText: 桃木剣", show);
			Assert.Contains("lvText: Lv.1", show);
			Assert.Contains("priceText: 100", show);
			// Two presses level up once. The price of 100 takes 3000 down to 2900, and the next
			// price is 160.
			p.Do("press ShopManager.WeaponLvUpStart", "press ShopManager.WeaponLvUpStart");
			p.Wait(1.1f);
			Assert.Equal(2, Play.Bm.weaponLv[0]);	// once: the panel is locked while it levels up
			Assert.Equal(2900, Play.Mg.moneyPt);
			Assert.Contains("priceText: 160", p.Host.Show());
			Assert.Contains("atknumText: 攻撃力 5", p.Host.Show());
			// A new Host built from the save reloads the session, so the level must have been
			// stored.
			p.Host = new Host(p.Save, 3);
			Assert.Equal(2, Play.Bm.weaponLv[0]);	// saved
		}
		using (Play p = Shop(15))
		{
			// With 15 clears, level 10 is the cap for that progress. Raising weapon 0's clears to
			// 40 lets it reach 11.
			Play.Bm.weaponLv[0] = 10;
			p.Do("press ShopManager.WpLvUpWinOpen 0", "press ShopManager.WeaponLvUpStart");
			Assert.Equal("今の進行度では最高レベルだヨン！", Mes());
			Play.Mg.totalStageClearNum[0] = 40;
			p.Do("press ShopManager.WeaponLvUpStart");
			Assert.Equal(11, Play.Bm.weaponLv[0]);
			p.Wait(1.1f);
			p.Do("press ShopManager.WpLvUpWinClose");
			// Ten money cannot pay weapon 1's price, so the money message appears.
			Play.Mg.moneyPt = 10;
			p.Do("press ShopManager.WpLvUpWinOpen 1", "press ShopManager.WeaponLvUpStart");
			Assert.Equal("お金が足りないヨン！", Mes());
			Play.Mg.totalStageClearNum[1] = 40;
			// At level 30 the max-level message appears and no money is taken, leaving 10.
			Play.Bm.weaponLv[2] = 30;
			p.Do("press ShopManager.WpLvUpWinClose", "press ShopManager.WpLvUpWinOpen 2", "press ShopManager.WeaponLvUpStart");
			Assert.Equal("もう最高レベルだヨン！", Mes());
			Assert.Equal(10, Play.Mg.moneyPt);
			p.Do("press ShopManager.ShopMesWindowClose");
			Assert.False(ShopManager.spMg.shopMesWinObj.activeSelf);
			p.Do("press ShopManager.RuleWindowOpen");
			Assert.Contains("ruleTxt", p.Host.Show());
			p.Do("press ShopManager.RuleWindowClose");
			Assert.False(ShopManager.spMg.ruleWinObj.activeSelf);
		}
	}


	[Fact]
	public void BaseUpgradesAndPurchasePointItems()
	{
		using (Play p = Shop())
		{
			p.Do("press ShopManager.CateChange 1", "press ShopManager.BsWinOpen 1000");
			Assert.Contains("bsPriceText: 1300", p.Host.Show());
			Assert.Contains("bsNumText: 100/1000", p.Host.Show());
			// Buying takes base HP from 100 to 110 and money from 3000 to 1700, and the next price
			// rises to 1380.
			p.Do("press ShopManager.BsBombBuyStart");
			p.Wait(1.1f);
			Assert.Equal(110, Play.Bm.playerBaseHpMax);
			Assert.Equal(1700, Play.Mg.moneyPt);
			Assert.Contains("bsPriceText: 1380", p.Host.Show());
			// Item 1004 raises yonMaxHpNum to 110 for 900, taking 1700 down to 800.
			p.Do("press ShopManager.BsWinClose", "press ShopManager.BsWinOpen 1004", "press ShopManager.BsBombBuyStart");
			p.Wait(1.1f);
			Assert.Equal(110, Play.Mg.yonMaxHpNum);
			Assert.Equal(800, Play.Mg.moneyPt);
			// At 1000, the top shown in bsNumText, the upgrade is refused.
			Play.Mg.yonMaxHpNum = 1000;
			p.Do("press ShopManager.BsBombBuyStart");
			Assert.Equal("もう限界まで強くなったヨヨン♪", Mes());

			// Items 1001 to 1003 cost purchase points, so at zero each is refused and counts and
			// money stay unchanged.
			foreach (int id in new[] { 1001, 1002, 1003 })
			{
				p.Do("press ShopManager.BsWinClose", "press ShopManager.BsWinOpen " + id, "press ShopManager.BsBombBuyStart");
				Assert.Equal("お金が足りないヨン！", Mes());	// no purchase points
			}
			Assert.Equal(3, Play.Mg.bombNum);
			Assert.Equal(7, Play.Mg.yonNum);
			Assert.Equal(800, Play.Mg.moneyPt);

			// Window 1003 is still open from the loop, and buying it adds one yon for 5 points.
			Play.Mg.purchasePt = 100;	// bought with money: only a test sets them
			p.Do("press ShopManager.BsBombBuyStart");
			p.Wait(1.1f);
			Assert.Equal(8, Play.Mg.yonNum);
			Assert.Equal(95, Play.Mg.purchasePt);
			// Item 1001 adds a bomb for 10 points, taking 95 down to 85.
			p.Do("press ShopManager.BsWinClose", "press ShopManager.BsWinOpen 1001", "press ShopManager.BsBombBuyStart");
			p.Wait(1.1f);
			Assert.Equal(4, Play.Mg.bombNum);
			Assert.Equal(85, Play.Mg.purchasePt);
			// At 9 bombs a further buy is refused.
			Play.Mg.bombNum = 9;
			p.Do("press ShopManager.BsBombBuyStart");
			Assert.Equal("これ以上持てないヨン！", Mes());
		}
	}

	[Fact]
	public void WeaponLocksOpenEveryTenStagesFromFive()
	{
		using (Play p = Shop(15))
		{
			// With 15 clears, icons 1 and 2 are open while 3 and 4 stay locked.
			string show = p.Host.Show();
			Assert.DoesNotContain("lockShopIcon_2", show);
			Assert.Contains("lockShopIcon_3, lockShopIcon_4", show);
			// Pressing a locked weapon is refused and its panel stays closed.
			p.Refused("press ShopManager.WpLvUpWinOpen 3");	// under its lock icon
			Assert.False(ShopManager.spMg.wpPnlObj.activeSelf);
		}
	}
}

// The host's scene: plays the part of Unity's scene file and inspector. It makes the game's objects,
// sets the values the inspector holds, makes the prefabs and loads the four data sheets. A button is
// an object with a SceneButton: the script method it calls, its argument and the lock icon over it.
// Art and sound are blank placeholders named after what they stand for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Static state shared with the host: Build fills Panels and Scripts, and Host.Show and Host.Press
/// read them back, so they only hold entries once Build has run.
/// </summary>
public static class Scene
{
	/// <summary>Screens, windows, panels and locks, which `show` names when they are open.</summary>
	public static readonly List<GameObject> Panels = new List<GameObject>();
	/// <summary>The scene's scripts by class name, for `press`.</summary>
	public static readonly Dictionary<string, MonoBehaviour> Scripts = new Dictionary<string, MonoBehaviour>();

	static GameObject Obj(string name, GameObject parent = null, float x = 0, float y = 0)
	{
		var g = new GameObject(name);
		// SetParent with false, then localPosition, so x and y are always relative to the parent,
		// or to the world origin when there is none.
		if (parent != null) g.transform.SetParent(parent.transform, false);
		g.transform.localPosition = new Vector3(x, y);
		return g;
	}

	static GameObject Panel(string name, GameObject parent = null, bool open = true, float x = 0, float y = 0)
	{
		GameObject g = Obj(name, parent, x, y);
		// Added before SetActive, so a panel made closed is still in Panels, and Show names it
		// once a script opens it.
		Panels.Add(g);
		g.SetActive(open);
		return g;
	}

	static Text Txt(string name, GameObject parent, string text = "", float x = 0, float y = 0)
	{
		var t = Obj(name, parent, x, y).AddComponent<Text>();
		t.text = text;
		return t;
	}

	static T Script<T>(string name, GameObject parent = null) where T : MonoBehaviour, new()
	{
		var s = Obj(name, parent).AddComponent<T>();
		// Keyed by the class name that press uses before the dot; a second script of the same
		// class would replace the first entry.
		Scripts[typeof(T).Name] = s;
		return s;
	}

	/// <summary>Makes g a button that calls target (Class.Method), with arg if given, unless lockIcon is shown.</summary>
	static SceneButton Btn(GameObject g, string target, object arg = null, GameObject lockIcon = null)
	{
		var b = g.AddComponent<SceneButton>();
		// The argument is stored as text, so Btn(g, "Manager.FadeStart", 10) gives arg "10" and
		// only "press Manager.FadeStart 10" matches it; a null argument stays null and matches a
		// press with no argument.
		b.target = target; b.arg = arg?.ToString(); b.lockIcon = lockIcon;
		return b;
	}

	/// <summary>
	/// The name carries the same "Images/" prefix that EventManager puts before its image names
	/// when it loads sprites.
	/// </summary>
	static Sprite Sp(string name) { return new Sprite { name = "Images/" + name }; }

	static GameObject Art(string name, GameObject parent = null, float x = 0, float y = 0)
	{
		GameObject g = Obj(name, parent, x, y);
		g.AddComponent<SpriteRenderer>().sprite = Sp(name);
		return g;
	}

	static T Box<T>(GameObject g, float w, float h, string tag, bool body) where T : Component, new()
	{
		// The tag and collider, plus a Rigidbody2D with gravityScale 0 when body is set, are added
		// before T, and T is returned so callers can set its fields directly.
		g.tag = tag;
		g.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
		if (body) g.AddComponent<Rigidbody2D>().gravityScale = 0;
		return g.AddComponent<T>();
	}

	/// <summary>
	/// Returns its argument, so a prefab can be made and registered in one expression.
	/// </summary>
	static GameObject Prefab(GameObject g) { Engine.Prefab(g); return g; }

	static Gauge Bar(string name, GameObject parent, float width, float x, float y)
	{
		GameObject g = Obj(name, parent, x, y);
		GameObject bar = Art(name + "Bar", g);
		// The bar's x scale is the gauge's width. Show prints it as a percentage of the Gauge's
		// scMax, so hpGauge starts at scale 4 and loadGge at 6.
		bar.transform.localScale = new Vector3(width, 1, 1);
		var gauge = g.AddComponent<Gauge>();
		gauge.gaugeObj = bar;
		return gauge;
	}

	static AudioClip[] Clips(string kind, int count)
	{
		// Names count from 0, so Clips("se", 3) would give se_0, se_1 and se_2; count fixes the
		// length of the array handed to SoundManager.
		return Enumerable.Range(0, count).Select(i => new AudioClip { name = kind + "_" + i }).ToArray();
	}

	/// <summary>Reads data/NAME.tsv into an Entity_ asset: a header row of Param field names, then one row each.</summary>
	public static T Sheet<T>(string dataFolder, string name) where T : ScriptableObject, new()
	{
		var entity = ScriptableObject.CreateInstance<T>();
		// The asset type must declare nested Sheet and Param classes and a sheets list, as
		// Entity_weaponlist does, or these reflection lookups fail.
		Type sheetType = typeof(T).GetNestedType("Sheet"), paramType = typeof(T).GetNestedType("Param");
		object sheet = Activator.CreateInstance(sheetType);
		sheetType.GetField("name").SetValue(sheet, name);
		var list = (IList)sheetType.GetField("list").GetValue(sheet);
		// Lines that are empty or only whitespace are dropped before the header is taken, so blank
		// lines anywhere in the file are ignored.
		string[] lines = File.ReadAllLines(Path.Combine(dataFolder, name + ".tsv")).Where(l => l.Trim().Length > 0).ToArray();
		// Each header cell must match a public Param field by its exact name, in any order; an
		// unknown column throws InvalidDataException naming the sheet and the column.
		var fields = lines[0].Split('\t').Select(n => paramType.GetField(n) ?? throw new InvalidDataException(name + ": no column " + n)).ToArray();
		foreach (string line in lines.Skip(1))
		{
			object p = Activator.CreateInstance(paramType);
			string[] cells = line.Split('\t');
			// Cells are converted with the invariant culture, so "1.5" reads the same on any
			// machine. A row with fewer cells than the header throws IndexOutOfRangeException,
			// extra cells are ignored, and a cell that cannot convert, such as an empty int,
			// throws. Example: header ID Lv Atk and row 3 2 15 give a Param with ID 3, Lv 2 and
			// Atk 15.
			for (int i = 0; i < fields.Length; i++)
				fields[i].SetValue(p, Convert.ChangeType(cells[i], fields[i].FieldType, CultureInfo.InvariantCulture));
			list.Add(p);
		}
		((IList)typeof(T).GetField("sheets").GetValue(entity)).Add(sheet);
		// The one sheet added above is the sheets[0] that EventManager and the shop loop read.
		return entity;
	}

	public static void Build(string saveFolder, string dataFolder, int seed)
	{
		// Engine.Reset comes first and both registries are cleared, so a second Build starts from
		// an empty scene instead of adding to the last one.
		Engine.Reset(saveFolder, seed);
		Panels.Clear();
		Scripts.Clear();
		Obj("Main Camera").AddComponent<Camera>();

		// prefabs ////////////////////////////////////////////////////////////
		GameObject smoke = Prefab(Art("smoke"));
		GameObject dust = Prefab(Art("baseDust"));
		// Given a Rigidbody2D directly rather than through Box, so its gravityScale is not set to
		// 0.
		dust.AddComponent<Rigidbody2D>();
		// Damage text prefab with dmgBack and dmgFront text children, handed to every enemy as
		// dmgTxtObj.
		GameObject dmgTxt = Prefab(Obj("dmgTxt"));
		Txt("dmgBack", dmgTxt);
		Txt("dmgFront", dmgTxt);

		Explosion Exp(string name, int type, float scale, float time, bool hits)
		{
			GameObject g = Art(name);
			// hits decides whether the explosion gets a 1 by 1 collider (exp, iceExp) or none
			// (hitEf, crtEf and iceVis).
			Explosion e = hits ? Box<Explosion>(g, 1, 1, "Untagged", false) : g.AddComponent<Explosion>();
			e.exType = type; e.exScale = scale; e.exTime = time;
			// Registered as a prefab only after its fields are set, so copies carry type, scale
			// and time.
			Prefab(g);
			return e;
		}
		Explosion hitEf = Exp("hitEf", 0, 1.5f, 0.3f, false);
		Explosion crtEf = Exp("crtEf", 0, 2f, 0.4f, false);
		Explosion exp = Exp("exp", 0, 3f, 0.5f, true);
		Explosion iceVis = Exp("iceVis", (int)SearchDatabase.bltdata.Korin2, 1.2f, 0.3f, false);
		Explosion iceExp = Exp("iceExp", 0, 2.5f, 0.5f, true);
		// iceExp keeps a reference to the iceVis prefab.
		iceExp.iceExpObj = iceVis.gameObject;
		// One 8 by 8 search ring prefab, shared by every bullet below.
		SearchRing ring = Box<SearchRing>(Art("searchRing"), 8, 8, "Untagged", false);
		Prefab(ring.gameObject);

		GameObject[] bullets = new GameObject[5];
		// Indexed like the weapons: bullets 0, 2 and 3 use hitEf, bullet 1 the colliding exp, and
		// bullet 4 iceExp.
		GameObject[] bulletExp = { hitEf.gameObject, exp.gameObject, hitEf.gameObject, hitEf.gameObject, iceExp.gameObject };
		for (int i = 0; i < 5; i++)
		{
			Bullet b = Box<Bullet>(Art("bullet_" + i), 0.5f, 0.5f, "Bullet", true);
			b.explosionObj = bulletExp[i];
			b.searchObj = ring.gameObject;
			bullets[i] = Prefab(b.gameObject);
		}

		void Foe(int n, int hp, int atk, int money, float speed, float resi, float wait, bool boss)
		{
			Enemy e = Box<Enemy>(Art("enemyObj_" + n), 1, 2, "Enemy", true);
			e.headObj = Art("head", e.gameObject, 0, 0.8f);
			e.shadowObj = Art("shadow", e.gameObject, 0, -1);
			// The shadow gets its own "Shadow" tag, while its parent carries "Enemy", the tag Show
			// uses to list enemies.
			e.shadowObj.tag = "Shadow";
			e.dmgTxtObj = dmgTxt;
			e.walkSp = new[] { Sp("enemy_walk0"), Sp("enemy_walk1") };
			e.enemyId = n; e.enemyHp = hp; e.enemyAtk = atk; e.dropMoney = money; e.moveXspeed = speed;
			e.jumpYpow = 1; e.resiKb = resi; e.waitTime = wait; e.rootChangeRate = 30; e.bossFlag = boss;
			// Each enemy is both a prefab and registered under "Prefabs/enemyObj_" plus its
			// number, such as "Prefabs/enemyObj_4" for the boss.
			Engine.Register("Prefabs/enemyObj_" + n, Prefab(e.gameObject));
		}
		// Arguments run number, HP, attack, money dropped, speed, knockback resistance, wait time
		// and boss flag; only enemy 4 is a boss.
		Foe(1, 12, 10, 20, 1f, 0.1f, 1f, false);
		Foe(2, 8, 8, 25, 1.8f, 0f, 0.8f, false);
		Foe(3, 40, 20, 50, 0.7f, 0.5f, 1.2f, false);
		Foe(4, 400, 50, 500, 0.5f, 1.5f, 1.5f, true);

		GameObject enBase = Prefab(Obj("enBase"));
		enBase.tag = "EnemyBase";
		enBase.AddComponent<EnemyBase>();

		BombExp bombExp = Box<BombExp>(Art("bombExp"), 1, 1, "Untagged", false);
		bombExp.knockPow = 2; bombExp.exScale = 40; bombExp.exTime = 1;
		Prefab(bombExp.gameObject);
		// The bomb object is itself registered as a prefab, with its explosion and cut-in prefabs
		// attached.
		GameObject bombObj = Obj("bomb", null, -6, 4);
		bombObj.AddComponent<Image>();
		Bomb bomb = bombObj.AddComponent<Bomb>();
		bomb.bombExpObj = bombExp.gameObject;
		bomb.bombEfObj = Prefab(Art("bombEf"));
		bomb.cutinObj = Prefab(Art("cutin", null, -12, 0));
		bomb.cutinEfObj = Prefab(Art("cutinEf", null, -16, 0));
		bomb.cutinSwObj = Prefab(Art("cutinSw", null, -14, -6.5f));
		bomb.moveTime = 0.5f; bomb.cutinTime = 1.5f;
		Prefab(bombObj);

		// A 1 by 6 collider with no body, at the base's height of -2 and two units in front of the
		// base at x -7.5.
		ItemBlock block = Box<ItemBlock>(Art("blockItem", null, -5.5f, -2), 1, 6, "BlockItem", false);
		Prefab(block.gameObject);
		GameObject stageBtn = Prefab(Obj("stageBtn"));
		stageBtn.AddComponent<Image>();
		// The stage button has no fixed arg: its argument is whatever its stageNo text shows, so
		// one reading 3 answers "press MenuManager.StageSelect 3".
		Btn(stageBtn, "MenuManager.StageSelect").argText = Txt("stageNo", stageBtn);
		GameObject bltIcon = Prefab(Obj("bltIcon"));
		bltIcon.AddComponent<Image>();

		// screens ////////////////////////////////////////////////////////////
		var bgScr = Obj("bg").AddComponent<BgScroll>();
		bgScr.bgObj = Prefab(Art("bgPanel"));
		bgScr.xNum = 18; bgScr.xChNum = 27; bgScr.bg = new GameObject[3];

		GameObject title = Panel("titleScn");
		// By Show's division by ten, the ids 10 and 30 passed to FadeStart read as the menu (10 /
		// 10 = 1) and the shop (3); 20 reads as battle.
		Btn(Txt("titleTxt", title, "タップでスタート").gameObject, "Manager.FadeStart", 10);

		GameObject menu = Panel("menuScn");
		GameObject stageBtnParent = Obj("stageBtnParent", menu, -6, 2);
		Text stageNumText = Txt("stageNumText", menu);
		Text waveMaxNumText = Txt("waveMaxNumText", menu);
		Text yonNumText = Txt("yonNumText", menu);
		Text yonOnOffText = Txt("yonOnOffText", menu, "ON");
		// suvLock is open from the start and is the lock icon of suvBtn, so suvBtn is left out of
		// the buttons until a script hides it.
		GameObject suvLock = Panel("suvLock", menu);
		GameObject statusPanel = Panel("statusPanel", menu, false);
		Text statusText = Txt("statusText", statusPanel);
		GameObject lockDif = Panel("lockDif");
		GameObject[] lockDifIcon = { Panel("lockDifIcon_2", lockDif), Panel("lockDifIcon_3", lockDif) };
		// Difficulty 1 has no lock; for i 2 and 3 the icon is lockDifIcon[i - 2], that is
		// lockDifIcon_2 and lockDifIcon_3. lockDif sits at the root, not under the menu.
		for (int i = 1; i <= 3; i++) Btn(Obj("diffBtn_" + i, menu), "MenuManager.DiffSelect", i, i > 1 ? lockDifIcon[i - 2] : null);
		Btn(Obj("yonBtn", menu), "MenuManager.ItemYonOnOffBtn");
		Btn(Obj("suvBtn", menu), "MenuManager.SuvModeStart", null, suvLock);
		Btn(Obj("statusBtn", menu), "MenuManager.StatusPanelOpen");
		Btn(Obj("statusCloseBtn", statusPanel), "MenuManager.StatusPanelClose");
		Btn(Obj("shopBtn", menu), "Manager.FadeStart", 30);

		GameObject header = Panel("headerPoint");
		Text moneyText = Txt("moneyText", header), moneyPuText = Txt("moneyPuText", header), bombText = Txt("bombText", header);
		Btn(Obj("twitterBtn", header), "Manager.TwitterWindowOpen");
		GameObject maioZone = Panel("maioAdZone");
		Text maioComTxt = Txt("maioComTxt", maioZone);
		GameObject maioPlayBtn = Obj("maioPlayBtn", maioZone);
		Btn(maioPlayBtn, "Manager.MaioAdWindowOpen");
		Txt("maioPlayBtnTxt", maioPlayBtn, "動画を見る");
		// Windows made with open false stay out of Show's list and hide their buttons until a
		// script activates them.
		GameObject maioWin = Panel("maioPlayWin", null, false);
		Text maioTxt = Txt("maioTxt", maioWin);
		Btn(Obj("maioCloseBtn", maioWin), "Manager.MaioAdWindowClose");
		GameObject twWin = Panel("twitterWin", null, false);
		Text twMesTxt = Txt("twMesTxt", twWin), twComTxt = Txt("twComTxt", twWin);
		Btn(Obj("tweetBtn", twWin), "Manager.TwitterOpen");
		Btn(Obj("twCloseBtn", twWin), "Manager.TwitterWindowClose");
		GameObject messWin = Panel("messWin", null, false);
		Text mesComTxt = Txt("mesComTxt", messWin);
		Btn(Obj("mesCloseBtn", messWin), "Manager.MessageWindowClose");
		GameObject ssImg = Panel("ssImg", null, false);

		GameObject load = Panel("loadScn");
		Txt("loadTxt", load, "NOW LOADING");
		Gauge loadGge = Bar("loadGge", load, 6, -3, -3);

		GameObject ev = Panel("eventScn");
		Text eventText = Txt("eventText", ev);
		// Left image first: EventManager treats charImg[0] as speaker 1 and charImg[1] as speaker
		// 2.
		Image[] charImg = { Obj("charImg_1", ev, -4, 0).AddComponent<Image>(), Obj("charImg_2", ev, 4, 0).AddComponent<Image>() };
		Btn(Obj("nextBtn", ev), "EventManager.EventNext");

		// shop
		Entity_shoplist shopList = Sheet<Entity_shoplist>(dataFolder, "shoplist");
		GameObject shop = Panel("shopScn");
		GameObject wpIcon = Panel("wpIcon", shop);
		GameObject bsIcon = Panel("bsIcon", shop, false);
		GameObject lockShop = Panel("lockShop", shop);
		GameObject[] lockShopIcon = Enumerable.Range(1, 4).Select(i => Panel("lockShopIcon_" + i, lockShop)).ToArray();
		// Rows with an ID below 1000 become weapon buttons under wpIcon, and the rest become buy
		// buttons under bsIcon. IDs 1 to 4 sit under lockShopIcon[ID - 1], so ID 3 is covered by
		// lockShopIcon_3 and ID 0 by none.
		foreach (Entity_shoplist.Param p in shopList.sheets[0].list)
			Btn(Txt("itemName", p.ID < 1000 ? wpIcon : bsIcon, p.Name).gameObject, p.ID < 1000 ? "ShopManager.WpLvUpWinOpen" : "ShopManager.BsWinOpen",
				p.ID, p.ID >= 1 && p.ID <= 4 ? lockShopIcon[p.ID - 1] : null);
		GameObject moIcon = Panel("moIcon", shop, false);
		Txt("moIconTxt", moIcon, "宝珠ショップ");
		GameObject wpPnl = Panel("wpPnl", shop, false);
		Btn(Obj("lvUpBtn", wpPnl), "ShopManager.WeaponLvUpStart");
		Btn(Obj("wpCloseBtn", wpPnl), "ShopManager.WpLvUpWinClose");
		GameObject bsPnl = Panel("bsPnl", shop, false);
		Btn(Obj("buyBtn", bsPnl), "ShopManager.BsBombBuyStart");
		Btn(Obj("bsCloseBtn", bsPnl), "ShopManager.BsWinClose");
		GameObject shopMesWin = Panel("shopMesWin", shop, false);
		Btn(Obj("shopMesCloseBtn", shopMesWin), "ShopManager.ShopMesWindowClose");
		GameObject ruleWin = Panel("ruleWin", shop, false);
		Txt("ruleTxt", ruleWin, "お金で武器と基地を強くしよう。七星剣・お金パック・ヨンヨン召喚札は宝珠で買えるよ。");
		Btn(Obj("ruleCloseBtn", ruleWin), "ShopManager.RuleWindowClose");
		Btn(Obj("ruleBtn", shop), "ShopManager.RuleWindowOpen");
		for (int i = 0; i < 3; i++) Btn(Obj("cateBtn_" + i, shop), "ShopManager.CateChange", i);
		Btn(Obj("menuBtn", shop), "Manager.FadeStart", 10);
		GameObject lvup = Obj("lvup", shop);
		// A y scale of 0 makes Visible treat lvup and its text as hidden until a script scales it
		// up; startTxt, winTxt and loseTxt start the same way.
		lvup.transform.localScale = new Vector3(1, 0, 1);
		Txt("lvupTxt", lvup, "LEVEL UP!");

		// battle
		GameObject btl = Panel("btlScn");
		GameObject bgImg = Art("bgImg", btl);
		// The base has a Base tag and a 1.5 by 6 collider but no body.
		GameObject baseObj = Art("base", btl, -7.5f, -2);
		baseObj.tag = "Base";
		baseObj.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 6);
		Attacker attacker = Art("attacker", btl, -7, 1).AddComponent<Attacker>();
		attacker.idleTime = 1; attacker.scaleRate = 1.05f; attacker.pinchinTime = 2;
		attacker.atkerSp = new[] { Sp("atker_0"), Sp("atker_1"), Sp("atker_2"), Sp("atker_3"), Sp("atker_4") };
		attacker.pinchinObj = Prefab(Art("pinchCutin", null, -12, 0));
		attacker.pinchinEfObj = Prefab(Art("pinchCutinEf", null, -16, 0));
		// A 40 by 4 collider across the bottom of the field at y -9.
		Box<DestroyArea>(Obj("destroyArea", btl, 0, -9), 40, 4, "Untagged", false);
		GameObject btlUi = Panel("btlUi", btl);
		Gauge hpGauge = Bar("hpGauge", btlUi, 4, -6, 4.5f);
		Text enNumText = Txt("enNumText", btlUi), addMoneyText = Txt("addMoneyText", btlUi), bltNumText = Txt("bltNumText", btlUi);
		Text bombNumText = Txt("bombNumText", btlUi), btlStageText = Txt("stageNumText", btlUi);
		GameObject wpThum = Obj("wpThum", btlUi);
		wpThum.AddComponent<Image>();
		// Five one-unit bars 1.5 apart, at x -4, -2.5, -1, 0.5 and 2.
		GameObject[] reGe = Enumerable.Range(0, 5).Select(i => Bar("reGe_" + i, btlUi, 1, -4 + i * 1.5f, -4.6f).gameObject).ToArray();
		GameObject reMain = Obj("reMain", btlUi);
		GameObject reMainGauge = Obj("reMainGauge", reMain);
		reMainGauge.AddComponent<Image>();
		reMain.SetActive(false);
		GameObject lockWp = Panel("lockWp", btlUi);
		GameObject[] lockWpIcon = Enumerable.Range(1, 4).Select(i => Panel("lockWpIcon_" + i, lockWp)).ToArray();
		// Weapon 0 is never locked; a weapon i above 0 is covered by lockWpIcon[i - 1], so wpBtn_2
		// is covered by lockWpIcon_2.
		for (int i = 0; i < 5; i++) Btn(Obj("wpBtn_" + i, btlUi), "BattleManager.WeaponSelect", i, i > 0 ? lockWpIcon[i - 1] : null);
		Btn(Obj("bombBtn", btlUi), "BattleManager.BombShoot");
		Btn(Obj("pauseBtn", btlUi), "BattleManager.GamePause");
		GameObject pausePl = Panel("pausePl", btlUi, false);
		Txt("pauseTxt", pausePl, "一時停止中");
		Btn(Obj("playBackBtn", pausePl), "BattleManager.GamePlayBack");
		Btn(Obj("retireBtn", pausePl), "BattleManager.GameRetire");
		GameObject startTxt = Obj("startTxt", btl);
		startTxt.transform.localScale = new Vector3(1, 0, 1);
		Txt("startTxtTxt", startTxt, "START!");
		GameObject dmgParent = Obj("dmgParent", btl), blkParent = Obj("blkParent", btl);
		GameObject itemChkWin = Panel("itemChkWin", btl, false);
		Txt("itemChkTxt", itemChkWin, "ヨンヨンを呼ぶ？");
		// Both buttons call the same method, and the argument 0 or 1 tells which one was pressed.
		for (int i = 0; i < 2; i++) Btn(Obj("itemChkBtn_" + i, itemChkWin), "BattleManager.ItemCheckWindowClose", i);
		GameObject btlMesWin = Panel("btlMesWin", btl, false);
		Text btlMesText = Txt("btlMesText", btlMesWin);
		Btn(Obj("btlMesCloseBtn", btlMesWin), "BattleManager.BtlMesWindowClose");
		GameObject tapBtnParent = Panel("tapBtnParent", btlUi, false);
		// Btn returns the SceneButton, so .gameObject gets the object back for TutorialManager's
		// tapBtn array.
		GameObject[] tapBtn = Enumerable.Range(0, 5).Select(i => Btn(Obj("tapBtn_" + i, tapBtnParent), "TutorialManager.TutoBtnTap", i).gameObject).ToArray();
		foreach (GameObject b in tapBtn) Txt("tapBtnTxt", b, "？");
		GameObject winTxt = Obj("winTxt", btl), loseTxt = Obj("loseTxt", btl);
		winTxt.transform.localScale = loseTxt.transform.localScale = new Vector3(1, 0, 1);
		Txt("winTxtTxt", winTxt, "勝利！");
		Txt("loseTxtTxt", loseTxt, "敗北…");
		GameObject plate = Panel("rsltPlate", btl, false);
		Text rstMoneyTitleText = Txt("rstMoneyTitleText", plate), rstMoneySpText = Txt("rstMoneySpText", plate);
		Txt("rstDropTitle", plate, "撃破報酬");
		Text rstMoneyText = Txt("rstMoneyText", plate);
		Text rstWaveText = Txt("rstWaveText", plate, "Wave"), rstStageText = Txt("rstStageText", plate);
		GameObject[] rstBtn = new[] { "backBtn", "retryBtn", "nextBtn", "shopBtn" }.Select(n => Obj(n, plate)).ToArray();
		string[] rstCall = { "BackBtn", "RetryBtn", "NextStageBtn", "ToShopBtn" };
		// rstCall matches rstBtn by index: backBtn calls BackBtn and nextBtn calls NextStageBtn.
		for (int i = 0; i < 4; i++) Btn(rstBtn[i], "ResultManager." + rstCall[i]);
		Txt("backBtnTxt", rstBtn[0], "もどる");
		Txt("retryBtnTxt", rstBtn[1], "リトライ");
		Txt("nextBtnTxt", rstBtn[2], "つぎへ");
		Txt("shopBtnTxt", rstBtn[3], "ショップ");
		// Made through Script, so it is also in Scripts; its position is set afterwards because
		// Script places objects at the parent's origin.
		ReloadCircle rel = Script<ReloadCircle>("reloadCircle", btlUi);
		rel.transform.localPosition = new Vector3(-3, -4);
		rel.bltIconObj = bltIcon; rel.iconSpace = 0.2f;

		GameObject blkOut = Obj("blkOut");
		// Black with alpha 0, so it is fully transparent at the start.
		blkOut.AddComponent<Image>().color = new Color(0, 0, 0, 0);

		// managers (always active, like the scene's manager objects) //////////
		SoundManager sm = Script<SoundManager>("SoundManager");
		// A single BGM source, the [0] that Show reads for its music line.
		sm.audioSource_BGM = new[] { Obj("bgm", sm.gameObject).AddComponent<AudioSource>() };
		sm.audioSource_SE = Obj("se", sm.gameObject).AddComponent<AudioSource>();
		sm.audioSource_Voice = Obj("voice", sm.gameObject).AddComponent<AudioSource>();
		// Clip counts: 7 BGM, 20 sound effects and 13 voices.
		sm.bgmClip = Clips("bgm", 7); sm.seClip = Clips("se", 20); sm.voiceClip = Clips("voice", 13);

		AdManager ad = Script<AdManager>("AdManager");
		ad.imobaBannerId = "banner"; ad.mediumId = "medium";

		Manager mg = Script<Manager>("Manager");
		mg.moneyPtMax = 9999999; mg.bombMaxNum = 9; mg.yonMaxNum = 9; mg.yonMaxHpUpNum = 1000; mg.yonMaxHpNum = 100;
		mg.totalStageClearNum = new int[3];
		mg.maioAdPoint = 3; mg.maioAdTime = 600; mg.twitterAdTime = 10800; mg.loadTime = 1.5f;
		mg.titleScnObj = title; mg.menuScnObj = menu; mg.shopScnObj = shop; mg.btlScnObj = btl; mg.loadScnObj = load;
		mg.eventScnObj = ev; mg.blkOutObj = blkOut; mg.headerPointObj = header; mg.loadGgeObj = loadGge.gameObject;
		mg.maioAdZoneObj = maioZone; mg.maioPlayBtn = maioPlayBtn; mg.maioPlayWin = maioWin; mg.twitterWinObj = twWin;
		mg.messWinObj = messWin; mg.ssImgObj = ssImg;
		mg.maioTxt = maioTxt; mg.maioComTxt = maioComTxt; mg.twComTxt = twComTxt; mg.mesComTxt = mesComTxt; mg.twMesTxt = twMesTxt;
		mg.moneyText = moneyText; mg.moneyPuText = moneyPuText; mg.bombText = bombText;
		// The stage and weapon sheets go to Manager; the shop sheet was read earlier for the shop
		// buttons, and the event sheet goes to EventManager below.
		mg.stageList = Sheet<Entity_stagelist>(dataFolder, "stagelist");
		mg.weaponList = Sheet<Entity_weaponlist>(dataFolder, "weaponlist");

		BattleManager bm = Script<BattleManager>("BattleManager");
		bm.difficulty = 1; bm.stageNum = 1; bm.playerBaseUpMax = 1000; bm.playerBaseHpMax = 100; bm.crtDmgRate = 2;
		bm.blkOnFlag = true;
		// Five weapon slots, where index i matches wpBtn_i's argument. Every array here has length
		// 5 and starts at 0, except level (1), type (i) and bullets per shot (3 for weapon 3).
		bm.weaponLv = new[] { 1, 1, 1, 1, 1 };
		bm.weaponType = new[] { 0, 1, 2, 3, 4 };
		bm.weaponBltNum = new[] { 1, 1, 1, 3, 1 };
		bm.bltAtkNum = new int[5]; bm.bltMaxNum = new int[5]; bm.bltZandan = new int[5];
		bm.reloadTime = new float[5]; bm.reloadCount = new float[5]; bm.knockPow = new float[5]; bm.crtRate = new float[5];
		bm.bltSpd = new float[5]; bm.fireRate = new float[5]; bm.frCount = new float[5]; bm.bltIceTime = new float[5]; bm.bltIceSpd = new float[5];
		bm.clearWaveMaxNum = new int[3];
		// Three lane heights.
		bm.lineY = new[] { -0.5f, -2f, -3.5f };
		bm.reGePos = new Vector2[5];
		bm.bulletObj = bullets; bm.baseObj = baseObj; bm.baseDustObj = dust; bm.bombObj = bombObj; bm.enBaseObj = enBase;
		bm.crtEfObj = crtEf.gameObject; bm.hpGaugeObj = hpGauge.gameObject; bm.reGeObj = reGe; bm.reMainObj = reMain;
		bm.reMainGaugeObj = reMainGauge; bm.btlUiObj = btlUi; bm.pausePlObj = pausePl; bm.wpThumObj = wpThum; bm.startTxtObj = startTxt;
		bm.enNumText = enNumText; bm.addMoneyText = addMoneyText; bm.bltNumText = bltNumText; bm.bombNumText = bombNumText;
		bm.stageNumText = btlStageText; bm.btlMesText = btlMesText; bm.dmgParentObj = dmgParent;
		bm.blockItemObj = block.gameObject; bm.blkParentObj = blkParent; bm.lockWpObj = lockWp; bm.lockWpIconObj = lockWpIcon;
		bm.itemChkWinObj = itemChkWin; bm.smokeObj = smoke; bm.bgImgObj = bgImg; bm.btlMesWinObj = btlMesWin;

		MenuManager mn = Script<MenuManager>("MenuManager");
		mn.lockDifObj = lockDif; mn.lockDifIconObj = lockDifIcon; mn.suvLockObj = suvLock; mn.bgScr = bgScr;
		mn.stageBtnObj = stageBtn; mn.stageBtnParentObj = stageBtnParent; mn.stageBtnSpace = 1.2f; mn.statusPanelObj = statusPanel;
		mn.yonNumText = yonNumText; mn.yonOnOffText = yonOnOffText; mn.stageNumText = stageNumText;
		mn.waveMaxNumText = waveMaxNumText; mn.statusText = statusText;

		ShopManager sp = Script<ShopManager>("ShopManager");
		sp.shopList = shopList;
		sp.wpIconObj = wpIcon; sp.wpPnlObj = wpPnl; sp.bsIconObj = bsIcon; sp.bsPnlObj = bsPnl; sp.moIconObj = moIcon;
		sp.thumImgObj = Obj("thumImg", wpPnl); sp.thumImgObj.AddComponent<Image>();
		sp.nameText = Txt("nameText", wpPnl); sp.lvText = Txt("lvText", wpPnl); sp.comText = Txt("comText", wpPnl);
		sp.atknumText = Txt("atknumText", wpPnl); sp.priceText = Txt("priceText", wpPnl); sp.stText = Txt("stText", wpPnl);
		sp.bsThumImgObj = Obj("bsThumImg", bsPnl); sp.bsThumImgObj.AddComponent<Image>();
		sp.bsMoneyIcon = Obj("bsMoneyIcon", bsPnl); sp.bsMoneyIcon.AddComponent<Image>();
		sp.bsNameText = Txt("bsNameText", bsPnl); sp.bsComText = Txt("bsComText", bsPnl);
		sp.bsNumText = Txt("bsNumText", bsPnl); sp.bsPriceText = Txt("bsPriceText", bsPnl);
		sp.flashObj = Prefab(Art("flash", null, 0, -10)); sp.lvupObj = lvup; sp.purThumObj = Obj("purThum", shop);
		sp.lockShopObj = lockShop; sp.lockShopIconObj = lockShopIcon;
		sp.shopMesWinObj = shopMesWin; sp.shopMesText = Txt("shopMesText", shopMesWin); sp.ruleWinObj = ruleWin;
		// Empty arrays rather than null.
		sp.purPriceText = new Text[0]; sp.purNameText = new Text[0];
		sp.moneyIconSp = new[] { Sp("icon_money"), Sp("icon_gem") };

		EventManager em = Script<EventManager>("EventManager");
		em.eventList = Sheet<Entity_EventList>(dataFolder, "eventlist");
		em.eventText = eventText; em.charImg = charImg;

		ResultManager rm = Script<ResultManager>("ResultManager");
		rm.rsltPlateObj = plate; rm.backBtnObj = rstBtn[0]; rm.retryBtnObj = rstBtn[1]; rm.nextBtnObj = rstBtn[2]; rm.shopBtnObj = rstBtn[3];
		rm.winTxtObj = winTxt; rm.loseTxtObj = loseTxt; rm.rstMoneyText = rstMoneyText; rm.rstMoneySpText = rstMoneySpText;
		rm.rstStageText = rstStageText; rm.rstWaveText = rstWaveText; rm.rstMoneyTitleText = rstMoneyTitleText;

		TutorialManager tu = Script<TutorialManager>("TutorialManager");
		tu.tapBtnParentObj = tapBtnParent; tu.tapBtn = tapBtn;
		// PlayerManager is only created and registered; none of its fields is set.
		Script<PlayerManager>("PlayerManager");
	}
}

/// <summary>A button of the scene: the script method a press on it calls, with its argument, and the lock icon over it.</summary>
public class SceneButton : MonoBehaviour
{
	public string target;		// Class.Method
	public string arg;			// its argument, if any
	public Text argText;		// or the number this text shows (the stage buttons)
	public GameObject lockIcon;	// covers the button while shown
	/// <summary>
	/// argText wins over arg when it is set, so Show and Press both use the text it shows at that
	/// moment.
	/// </summary>
	public string Arg { get { return argText != null ? argText.text : arg; } }
}

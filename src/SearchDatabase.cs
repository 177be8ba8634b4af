/// <summary>
/// Numbers shared by the battle scripts.
/// </summary>
public class SearchDatabase {

	//弾の種類(Bullet.bltType) Korin2は凍結演出
	public enum bltdata { Giren = 1, Korin = 4, Korin2 = 5 }

	//ゲームモード
	public enum mode { StageMode = 0, EndlessMode = 1 }

	//レーン(lineYの番号) Maxは含まない
	public enum root { LineOne = 0, Max = 3 }

	//ステージリストのシート
	public enum table { stage = 0 }

	//ランダム出現時の左端
	public enum EnPos { Appear = 7 }

	//効果音番号 数字指定で使っていない番号
	public enum SEdata { Giren = 8, Korin = 9, Damage = 10, Damage2 = 11, InstBoss = 19 }
}

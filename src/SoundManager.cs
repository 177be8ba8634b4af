using UnityEngine;

public class SoundManager : MonoBehaviour {

	public static SoundManager smg;

	public AudioSource[] audioSource_BGM;	//[0]でBGMを鳴らす
	public AudioSource audioSource_SE;		//効果音
	public AudioSource audioSource_Voice;	//ボイス

	//番号そのままで参照するクリップ
	public AudioClip[] bgmClip;
	public AudioClip[] seClip;
	public AudioClip[] voiceClip;

	void Awake () {
		smg = this;
	}

	//BGMを止めて指定番号をループ再生
	public void BGMStopToPlay ( int num ) {
		audioSource_BGM[0].Stop ();
		audioSource_BGM[0].clip = bgmClip[num];
		audioSource_BGM[0].loop = true;
		audioSource_BGM[0].Play ();
	}

	public void BGMStop () {
		audioSource_BGM[0].Stop ();
	}

	public void SEPlay ( int num, float vol ) {
		audioSource_SE.PlayOneShot ( seClip[num], vol );
	}

	public void VoicePlay ( int num, float vol ) {
		audioSource_Voice.PlayOneShot ( voiceClip[num], vol );
	}
}

/*
 * Plays music on one looping source and sound effects on two separate sources. SE_LIST values
 * index the SE clip list, so the enum order has to match that list, and scene names map to BGM
 * list indexes. Switching to a different track fades the old one out over 20 frames. Update
 * reapplies BGM mute and volume only while is_playing is set.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
	public enum SE_LIST {
		GACHA_BALL,
		GACHA_PINDOWN,
		GACHA_PINNORMAL,
		GACHA_STRAKE,
		GAME_HIT,
		GAME_HOMERUN,
		GAME_PLAYBALL,
		GAME_STRAKE,
		GUI_CANSEL,
		GUI_TAP,
		UNIT_COMPOSITE,
		UNIT_COMPOSITE_SUCCESS,
		UNIT_COMPOSITE_SUCCESS2,
		GAME_WIN,
		GAME_DRAW,
		GAME_LOSE,
		GAME_FIREWORKS,
		GAME_SKILL,
		ITEM_GET,
		BUS_RUN,
		BUS_LOTE,
		BUS_LOTE_STOP,
		JACKPOT_LOTE,
		JACKPOT_LOTE_STOP,
		UNIT_EVOLE, 
		USER_LEVELUP,
		BUS_CHANCE,
		GACHA_WHICH,
		QUEST_FIRST_CLEAR,
		UNIT_LEVELUP,
		UNIT_SKILLUP,
        TEXT_MOTION,
        GACHA_GET
	};

	[SerializeField] List<AudioClip> BGM;
	[SerializeField] List<AudioClip> SE;
	[SerializeField] SoundVolume volume = new SoundVolume();
	AudioSource bgm;
	AudioSource se1;

	AudioSource se2;
	AudioClip next_bgm;
	bool is_playing = false;
	bool odd = false;

	/// <summary>
	/// Invoke finds methods by these names, so they must match _PlaySE1 and _PlaySE2.
	/// </summary>
	string METHOD_PlaySE1 = "_PlaySE1";
	string METHOD_PlaySE2 = "_PlaySE2";

	public void SetBGMMute(bool flag)
	{
		volume.bgm_mute = flag;
	}

	public void SetSEMute(bool flag)
	{
		volume.se_mute = flag;
	}

	void Awake()
	{
		// main BGM AudioSource
		bgm = gameObject.AddComponent<AudioSource>();
		bgm.volume = volume.bgm;
		bgm.loop = true;

		// sound effect AudioSource
		se1 = gameObject.AddComponent<AudioSource>();
		se2 = gameObject.AddComponent<AudioSource>();
		se2.volume = se1.volume = volume.se;

		SetBGMMute(!UserOption.Get(UserOption.BGM));
		SetSEMute(!UserOption.Get(UserOption.SE));
		SetVolume();
	}

	void Start()
	{
	}

	void Update()
	{
		if (!is_playing) return;
		SetVolume();
	}

	/// <summary>
	/// Sets the volume.
	/// </summary>
	void SetVolume()
	{
		bgm.mute = volume.bgm_mute;
		bgm.volume = volume.bgm;
	}

	/// <summary>
	/// Unlike PlaySE, this does not wait for SceneManager to wake. It shares se1, so any one-shot
	/// played on se1 replaces the loop.
	/// </summary>
	public AudioSource PlayLoopSE(SE_LIST se, float delay = 0)
	{
		se1.clip = SE[(int)se];
		se1.loop = true;
		se1.pitch = 1f;
		// Plays at once, or with a delay only when Invoke starts it.
		if (delay <= 0) _PlaySE1();

		if (delay > 0) {
			Invoke(METHOD_PlaySE1, delay);
			return se1;
		}else{
			return se1;
		}
	}

	public void StopSE()
	{
		this.se1.clip = null;
		this.se1.Stop();
		this.se1.loop = false;
	}

	public void StopSE2()
	{
		se2.clip = null;
		se2.Stop();
		se2.loop = false;
	}

	public void PlaySE(SE_LIST se, float delay = 0)
	{
		// Effects are dropped until SceneManager has woken.
		if(!SceneManager.is_awake) {
			return;
		}
		se1.clip = SE[(int)se];
		se1.loop = false;
		if (delay > 0) {
			Invoke(METHOD_PlaySE1, delay);
		}else{
			_PlaySE1();
		}
	}

	public void PlaySE2(SE_LIST se, float delay = 0)
	{
		if(!SceneManager.is_awake) {
			return;
		}
		se2.clip = SE[(int)se];
		se2.loop = false;
		if (delay > 0) {
			Invoke(METHOD_PlaySE2, delay);
		}else{
			_PlaySE2();
		}
	}

	void _PlaySE1()
	{
		// SE mute is read when a clip starts, so changing it does not affect a clip already
		// playing.
		se1.mute = this.volume.se_mute;
		se1.Play();
	}

	void _PlaySE2()
	{
		se2.mute = this.volume.se_mute;
		se2.Play();
	}

	public void PlaySceneBGM(string name)
	{
		// Indexes 0 to 4 are used, so the BGM list needs at least five clips; every scene not
		// listed here gets track 0.
		if (name == "StartScene") {
			PlayBGM(3);
		}else if (name == "GameScene" || name == "PrologueGameScene" || name == "FirstDownloadScene") {
			PlayBGM(1);
		}else if (name == "QuestReadyScene" || name == "QuestBusScene") {
			PlayBGM(2);
		}else if (name == "PrologueMovieScene" || name == "PrologueScene") {
			PlayBGM(4);
		}else{
			PlayBGM(0);
		}
	}

	IEnumerator Fade()
	{
		// Lowers volume by a twentieth of the set level each frame; e.g. 0.5 drops by 0.025 per
		// frame and reaches 0 on the 20th.
		for (int i = 0; i < 20; i++) {
			bgm.volume -= volume.bgm / 20;
			yield return null;
		}
		bgm.Stop();
		bgm.clip = next_bgm;
		bgm.volume = volume.bgm;
		bgm.Play();
		is_playing = true;
	}

	IEnumerator FadeOut()
	{
		// Update must not set the volume back while it fades.
		is_playing = false;
		while (bgm.volume > 0) {
			bgm.volume -= 0.1f;
			yield return null;
		}
		bgm.Stop();
		bgm.clip = null;
	}

	/// <summary>
	/// Plays the BGM.
	/// </summary>
	/// <param name="index">Index.</param>
	public void PlayBGM(int index)
	{
		// Asking for the track that is already loaded does nothing, so it does not restart.
		if (bgm.clip != null && bgm.clip == BGM[index]) return;

		// No clip means nothing is playing, either at start or after FadeOut, so the track starts
		// at once without a fade.
		if (bgm.clip == null) {
			is_playing = true;
			bgm.clip = BGM[index];
			bgm.Play();
		}else{
			is_playing = false;
			next_bgm = BGM[index];
			StartCoroutine(Fade());
		}
	}

	/// <summary>
	/// Stops the BGM.
	/// </summary>
	public void StopBGM()
	{
		StartCoroutine(FadeOut());
	}
}

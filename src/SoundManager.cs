/*
 * Plays preloaded sound effects through one AudioSource added at startup. Start loads a clip for
 * each enum value that has a path and clears every per-effect flag, so Play must come after Start
 * because it reads those dictionaries. Play starts a given effect at most once per frame, since
 * LateUpdate clears all flags, and refuses once 40 entries are tracked.
 */
using UnityEngine;
using System.Collections.Generic;

public class SoundManager : SingletonMonoBehaviour<SoundManager>
{
	/// <summary>
	/// Holds the shared source once per accepted Play call. Since every entry is the same instance,
	/// Update drops them all together when that source goes silent, so the 40 cap counts calls made
	/// while anything is still sounding.
	/// </summary>
	private List<AudioSource> m_playingAudio = new List<AudioSource>();

	private const int COUNT_MAX = 40;

	// SEのenum（予め使う予定のSEを入力）
	public enum AudioSE
	{
		AUDIO_SWING,          //0（ハックする音）
        AUDIO_SLASH,          //1（斬れる音）
        AUDIO_SCORE_ITEM,     //2（スコアアイテムの音）
        AUDIO_HEART_ITEM,     //3（体力アイテムの音）
        AUDIO_BOUND_GOLD,     //4（目玉キャッチの音）
        AUDIO_DIE,            //5（目玉が死ぬ音）
		AUDIO_ROLLING,        //6（ゴロゴロ行走の音）
        AUDIO_DAMAGE,         //7（ダメージ音）
        AUDIO_WALK,           //8（歩く音）
        AUDIO_JUMP,           //9（ジャンプ音）
        AUDIO_ENEMY_SHOT,     //10（重力砲音）
        AUDIO_BULLET_ERACE,   //11（重力砲消滅音）
        AUDIO_TALK,           //12（会話音）
        AUDIO_PLAYER_DEAD,    //13（プレイヤー死亡音）
		AUDIO_MAX,            //14
	}

	// オーディオパス
	static readonly Dictionary<AudioSE,string> AUDIO_PATH = new Dictionary<AudioSE, string>() {
		{AudioSE.AUDIO_SWING,"Sounds/Swing"},                     //0（ハックする音）
        {AudioSE.AUDIO_SLASH,"Sounds/Slash"},                     //1（斬れる音）
        {AudioSE.AUDIO_DIE,"Sounds/Die"},                         //5（目玉が死ぬ音）
        {AudioSE.AUDIO_ROLLING,"Sounds/Rolling"},                 //6（動く音）
        {AudioSE.AUDIO_HEART_ITEM,"Sounds/HeartItem"},            //3（体力アイテムの音）
        {AudioSE.AUDIO_SCORE_ITEM,"Sounds/ScoreItem"},            //2（スコアアイテムの音）
        {AudioSE.AUDIO_BOUND_GOLD,"Sounds/BoundGold"},            //4（目玉キャッチの音）
        {AudioSE.AUDIO_DAMAGE,"Sounds/Damage"},                   //7（ダメージ音）
        {AudioSE.AUDIO_WALK,"Sounds/Walk"},                       //8（歩く音）
        {AudioSE.AUDIO_JUMP,"Sounds/Jump"},                       //9（ジャンプ音）
        {AudioSE.AUDIO_ENEMY_SHOT,"Sounds/EnemyShot"},            //10（重力砲音）
        {AudioSE.AUDIO_BULLET_ERACE,"Sounds/BulletErace"},        //11（重力砲消滅音）
        {AudioSE.AUDIO_TALK,"Sounds/Talk"},                       //12（会話音）
        {AudioSE.AUDIO_PLAYER_DEAD,"Sounds/PlayerDead"},          //13（プレイヤー死亡音）
    };

	// SEの再生中に、他のSEを再生させないためのもの
	static Dictionary<AudioSE,bool> m_isPlaying = new Dictionary<AudioSE, bool>();
	// Playの分を格納しておくもの
	static Dictionary<AudioSE,AudioClip> m_AudioClips = new Dictionary<AudioSE, AudioClip> ();
	// Playの分を格納しておくもの
	AudioSource m_soundComponent;

	// ゲーム起動時に呼ばれる
	void Start()
	{
		// 指定したパスからファイルを読み込む
		for(int i = 0; i < (int)AudioSE.AUDIO_MAX; i++) {
			AudioSE Id = (AudioSE)i;
			if (AUDIO_PATH.ContainsKey(Id)) {
				m_AudioClips[Id] = Resources.Load<AudioClip> (AUDIO_PATH [Id]);
			}
			m_isPlaying[Id] = false;
		}
		// SoundManagerオブジェクトにAudioSourceを追加し、そのコンポーネントを取得
		m_soundComponent = gameObject.AddComponent<AudioSource>();
	}

	// ゲームの途中で呼ばれる
	public AudioSource Play(AudioSE id, float pitch = 1f)
	{
		// Example: a second Play(AUDIO_JUMP) in the same frame finds the flag true and returns
		// null; on the next frame the flag is false again and it plays.
		if (m_playingAudio.Count < COUNT_MAX && m_isPlaying[id] == false)
		{
			// 指定されたIdからSoundManagerの初期化処理で読み込んだ音をセットして再生する
			m_soundComponent.PlayOneShot (m_AudioClips[id]);
			m_playingAudio.Add (m_soundComponent);
			m_isPlaying[id] = true;
			m_soundComponent.pitch = pitch;
			return m_soundComponent;
		}
		return null;
	}

	/// <summary>
	/// Runs after every Update, so flags set by Play during this frame are cleared before the next
	/// one.
	/// </summary>
	void LateUpdate()
	{
		for (int i = 0; i < (int)AudioSE.AUDIO_MAX; i++) {
			AudioSE Id = (AudioSE)i;
			m_isPlaying[Id] = false;
		}
	}

	void Update()
	{
		m_playingAudio.RemoveAll (s => !s.isPlaying);
	}
}

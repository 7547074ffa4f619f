using UnityEngine;

/// <summary>
/// Plays the stage music on its own looping AudioSource, apart from SoundManager's effects.
/// </summary>
public class BGMManager : SingletonMonoBehaviour<BGMManager>
{
	public enum AudioBGM
	{
		BGM_1ST_STAGE,
		/// <summary>
		/// Must stay last; AUDIO_PATH holds one path per value before it.
		/// </summary>
		BGM_MAX,
	}

	// オーディオパス
	static readonly string[] AUDIO_PATH =
	{
		"Sounds/BGM/Stage1",
	};

	private AudioClip[] m_AudioClips;
	private AudioSource m_bgmComponent;

	void Awake()
	{
		m_AudioClips = new AudioClip[(int)AudioBGM.BGM_MAX];
		for (int i = 0; i < (int)AudioBGM.BGM_MAX; i++)
		{
			m_AudioClips[i] = Resources.Load<AudioClip>(AUDIO_PATH[i]);
		}
		m_bgmComponent = gameObject.AddComponent<AudioSource>();
		m_bgmComponent.loop = true;
	}

	public void Play(AudioBGM id)
	{
		m_bgmComponent.clip = m_AudioClips[(int)id];
		m_bgmComponent.Play();
	}

	public void Stop()
	{
		m_bgmComponent.Stop();
	}
}

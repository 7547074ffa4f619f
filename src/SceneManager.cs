/*
 * Singleton that loads the title and main scenes additively by name, unloading the current scene
 * first, and pauses the game by setting Time.timeScale to 0. Awake starts from SCENE_NONE and
 * loads the title.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneManager : SingletonMonoBehaviour <SceneManager>
{
	public enum SceneType
	{
		SCENE_NONE,
		SCENE_TITLE,
		SCENE_GAME_MAIN,
	};
	
	public bool IsPause
	{
		get;
		private set;
	}
	readonly Dictionary< SceneType, string > DIC_SCENE_NAME = new Dictionary< SceneType, string >()
	{
		{ SceneType.SCENE_NONE, string.Empty },
		{ SceneType.SCENE_TITLE, "SceneTitle" },
		{ SceneType.SCENE_GAME_MAIN, "SceneMain" },
	};

	private SceneType m_curScene;					// µ±«∞≥°æ∞
	public SceneType CurrectScene
	{
		get { return m_curScene; }
	}

	// ≥ı ºªØ
	void Awake()
	{
		m_curScene = SceneType.SCENE_NONE;

		// ≥°æ∞µ˜∂»

		ChangeScene( SceneType.SCENE_TITLE );

		IsPause = false;
	}

	public void ChangeScene(SceneType type)
	{
		// Requesting the current scene does nothing; SCENE_NONE is never unloaded.
		if( m_curScene != type )
		{
			// unload
			if( SceneType.SCENE_NONE != m_curScene )
			{
				Application.UnloadLevel( DIC_SCENE_NAME[ m_curScene ] );
			}

			// ≥ı ºªØ≥°æ∞£®¡Ω∏ˆ≥°æ∞”–≤ø∑÷ÀΩѬ÷ÿ∏¥£©
			Application.LoadLevelAdditive( DIC_SCENE_NAME[ type ] );
			
			// ±ª∑≈µΩ◊Ó∫Û£¨œ»µ„¡¡µΩ£¨–ƒÄÔ√«∫√–˜«Â¡È
			m_curScene = type;

		}
	}
	
	public void Pause()
	{
		// The IsPause checks make repeated Pause or UnPause calls do nothing.
		if( false == IsPause )
		{
			Time.timeScale = 0.0f;
			IsPause = true;
		}
	}
	public void UnPause()
	{
		if( true == IsPause )
		{
			Time.timeScale = 1.0f;
			IsPause = false;
		}
	}
	private void Update()
	{

	}
}

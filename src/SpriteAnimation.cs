//----------------------------------------------
// GM51 SPRITEANIMATION
//----------------------------------------------
using UnityEngine;

public class SpriteAnimation : MonoBehaviour
{
	///----------------------------------------------
	/// const params
	///----------------------------------------------

	///----------------------------------------------
	/// public params
	///----------------------------------------------
	public	Sprite[]		m_Sprites;
	/// <summary>
	/// Seconds each sprite stays on screen; expected to be positive, since Update divides by it.
	/// </summary>
	public	float			m_GapTime=0.016f;
	public	bool			m_IsLoop=true;
	/// <summary>
	/// With m_IsLoop off, deactivates the GameObject once the last frame's time has passed.
	/// </summary>
	public	bool			m_ChangeDisable=true;
	/// <summary>
	/// Time.time at which playback started; Reset overwrites it on every enable, so an inspector
	/// value doesn't survive activation.
	/// </summary>
	public	float			m_fOffset;

	///----------------------------------------------
	/// static params
	///----------------------------------------------

	///----------------------------------------------
	/// protected params
	///----------------------------------------------

	///----------------------------------------------
	/// private params
	///----------------------------------------------
	private	SpriteRenderer	m_spriteRenderer;

//************************************************
// method
//************************************************

	///----------------------------------------------
	/// スタート時
	///----------------------------------------------
	void Start()
	{
		m_spriteRenderer=GetComponent<SpriteRenderer>();
	}
	
	///----------------------------------------------
	/// 有効化時
	///----------------------------------------------
	void OnEnable()
	{
		// Restarts timing on each activation, including after the one-shot end has deactivated the
		// object.
		Reset();
	}

	
	///----------------------------------------------
	/// アニメーションを最初から再生するように
	///----------------------------------------------
	public void Reset()
	{
		m_fOffset=Time.time;
	}

	///----------------------------------------------
	/// アニメーションの最初のスプライトを取得する
	///----------------------------------------------
	public Sprite GetStartSprite()
	{
		// Assumes m_Sprites holds at least one sprite; unlike Update, neither getter checks the
		// length.
		return m_Sprites[0];
	}
	
	///----------------------------------------------
	/// アニメーションの最後のスプライトを取得する
	///----------------------------------------------
	public Sprite GetEndSprite()
	{
		return m_Sprites[m_Sprites.Length-1];
	}

	///----------------------------------------------
	/// 更新前
	///----------------------------------------------
	void Update()
	{
		if(m_Sprites.Length>0)
		{
			// Frame index from elapsed time: 0.05 s with a 0.016 s gap gives floor(3.125) = 3.
			int		imageNum = Mathf.FloorToInt((Time.time-m_fOffset)/ m_GapTime);
	
			if (m_IsLoop)
			{
				// Wraps the index, so with 4 sprites frame 6 shows sprite 2.
				imageNum %= m_Sprites.Length;
			}
			else
			{
				if (imageNum >= m_Sprites.Length)
				{
					if (m_ChangeDisable)
					{
						gameObject.SetActive(false);
					}
					// Returns before assigning, leaving the last sprite shown.
					return;
				}
			}

			m_spriteRenderer.sprite=m_Sprites[imageNum];
		}
	}
}

using UnityEngine;

public class CommonUIManager : MonoBehaviour
{
	// ¬ﬁ“›“∞ ◊‘Ý
	private SpriteCounter FPS;

	// ÷°ºÆÀ„”√
	private int m_iFrameCount;

	/// <summary>
	/// Next moment to show the count, on the real-time clock so it keeps ticking while timeScale is
	/// 0. Adding one second each time, instead of resetting from now, keeps the window from
	/// drifting.
	/// </summary>
	private float m_fNextTime;
	// ≥ı ºªØ
	void Awake()
	{
		// ¬ﬁ“›“∞ ‘◊÷
		FPS = GameObject.Find("SceneManager/CommonCanvas/FPS").GetComponent<SpriteCounter>();


		// ”≤º˛÷° ’½
		m_fNextTime = Time.realtimeSinceStartup + 1.0f;

	}

	// ÷°∏¸–¬
	void Update()
	{
		// ÷°ºÆÀ„
		m_iFrameCount ++;

		// Õ®π˝ ±º‰ ”² ◊÷
		if( Time.realtimeSinceStartup >= m_fNextTime )
		{
			// ◊÷∑˚…Ë÷√
			FPS.SetCount( m_iFrameCount );

			// ÷°ºÆ ˝…Ë÷√
			m_iFrameCount = 0;

			// ¬ﬁ“›“∞ ±º‰
			m_fNextTime += 1.0f;
		}
	}
}

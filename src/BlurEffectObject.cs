/*
 * A fading sprite effect that advances m_count each physics step and blends the sprite colour from
 * m_StartColor to m_EndColor over m_LivingTime seconds, then deactivates. Create places it and
 * restarts the fade; SetSprite and SetColor customise an instance that has been created.
 */
using UnityEngine;

public class BlurEffectObject : GameEffectObject
{
	public float m_count;				// º∆ ˝
	public Color m_StartColor = Color.white;
	public Color m_EndColor = Color.black;
	public float m_LivingTime = 1.0f; 	// ¥Ê‘⁄ ±º‰

	SpriteRenderer m_spriteRenderer;	// ”“œ‘ æ∆˜


	protected override void OnAwake()
	{
		m_spriteRenderer = GetComponent<SpriteRenderer>();
		m_count = 0.0f;
	}

	protected override void OnFixedUpdate()
	{
		m_count += Time.fixedDeltaTime;

		// Color.Lerp clamps t to 0..1, so with m_LivingTime 1 and m_count 0.5 the colour is
		// halfway, and past the end it stays at m_EndColor.
		m_spriteRenderer.color = Color.Lerp( m_StartColor, m_EndColor, m_count / m_LivingTime );
		

		if( m_count > m_LivingTime )
		{

			// Effect∆Ωµ„πÅ«°°∞1Ó£¨ Ø∞”1üHüHÔ\Ó÷¡¢Ÿ¢£¨°Ü°”ÈíÜO__j°ö°“°Ÿ°∏
			gameObject.SetActive(false);
		}
	}

	public override void Create( Vector3 vecPosition )
	{
		this.gameObject.transform.position = vecPosition;
		m_spriteRenderer.color = m_StartColor;
		m_count = 0.0f;

		this.gameObject.SetActive(true);
	}

	public void SetSprite( Sprite sprite )
	{
		m_spriteRenderer.sprite = sprite;
	}
	
	public void SetColor( Color start, Color end )
	{
		m_StartColor = start;
		m_EndColor = end;

		m_spriteRenderer.color = Color.Lerp( m_StartColor, m_EndColor, m_count / m_LivingTime );
	}
}

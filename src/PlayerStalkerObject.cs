/*
 * A follower that stays hidden until GameFlag[StartFlag] is set. After that it moves a fraction of
 * its distance to the player each physics step, capped at m_MaxSpeed, and emits coloured fairy
 * particles every 0.2 seconds. A figure-eight Wave offset applies only to drawing: LateUpdate
 * saves the real position and adds Wave, and OnRenderObject restores it, so movement follows the
 * unwaved path.
 */
using UnityEngine;

public class PlayerStalkerObject : MonoBehaviour
{
	public float m_Velocity = 1.0f;
	public float m_WaveXRange = 1.0f;
	public float m_WaveYRange = 1.0f;
	public float m_MaxSpeed = 2.0f;
	public float m_MoveCycle = 2.0f;
	public Color m_particleColor = Color.white;
	
	public GameDataManager.GameFlagType StartFlag;

	private Vector2 m_Speed = Vector2.zero;
	private Vector3 m_Position = Vector2.zero;

	private float m_count;
	private float m_startTime;

	SpriteRenderer m_spriteRenderer;
	void Start ()
	{

	}

	private Vector3 Wave
	{
		get
		{
			// A zero cycle would divide by zero, so the wave is switched off instead.
			if( 0.0f == m_MoveCycle )
				return Vector3.zero;
			return new Vector3(
				Mathf.Cos( ( Time.fixedTime - m_startTime ) * Mathf.PI / m_MoveCycle ) * m_WaveXRange,
				Mathf.Sin( ( Time.fixedTime - m_startTime ) * Mathf.PI * 2.0f / m_MoveCycle ) * m_WaveYRange,
				0.0f );
		}
	}

	void Awake()
	{
		m_spriteRenderer = GetComponent<SpriteRenderer>();
		m_count = 0.0f;
		m_startTime = 0.0f;

		m_Position = transform.position;
	}

	
	void FixedUpdate ()
	{
		if (SingletonMonoBehaviour<GameDataManager>.Instance.GameFlag[StartFlag])
		{
			// A disabled sprite means this is the first visible step, so the wave phase restarts
			// here.
			if (!m_spriteRenderer.enabled)
			{
				m_startTime = Time.fixedTime;
			}

			m_spriteRenderer.enabled = true;
			
			if( SingletonMonoBehaviour<GameDataManager>.Instance.Player != null )
			{

				// ˙⁄°÷‡Ó ‘§£¨˛Í£˛Ω`‘™±Á
				m_Speed = (Vector2)( SingletonMonoBehaviour< GameDataManager >.Instance.Player.transform.position - transform.position ) * m_Velocity * Time.fixedDeltaTime;

				// ÷‹üHÔ\üI£³Ú uÁ`‘™¶à£•∫Ù
				if( m_Speed.magnitude > m_MaxSpeed )
				{
					m_Speed.Normalize();
					m_Speed *= m_MaxSpeed;
				}

				transform.position += (Vector3)m_Speed;

				if( ( SingletonMonoBehaviour<GameDataManager>.Instance.Player.transform.position - ( transform.position + Wave ) ).x < 0.0f )
					transform.localScale = new Vector3(  1.0f,1.0f,1.0f );
				else
					transform.localScale = new Vector3(  -1.0f,1.0f,1.0f );
				
				if( m_count > 0.2f )
				{
					Vector3 offset = new Vector3( 
						Random.RandomRange( -0.04f, 0.04f ),
						Random.RandomRange( -0.04f, 0.04f ),
						0.0f );
					// Create Effect
					GameObject obj = SingletonMonoBehaviour<EffectManager>.Instance.CreateEffect( EffectManager.EffectType.EFFECT_FAIRY, transform.position + Wave + offset, false, false );

					// ∏ƒ±‰—’…´
					obj.GetComponent< SpriteRenderer >().color = m_particleColor;
					// Subtracting 0.2 keeps the leftover time, so particles average one every 0.2
					// seconds.
					m_count -= 0.2f;
				}
				m_count += Time.fixedDeltaTime;
				
			}
		}
		else
		{
			m_spriteRenderer.enabled = false;
		}
	}

	// hide trail
	void LateUpdate()
	{
		m_Position = transform.position;
		transform.position += Wave;
	}
	
	/*  ‰÷»æ∂‘œÛ ±£¨ œ‘ æŒª÷√  */
	void OnRenderObject()
	{
		transform.position = m_Position;
	}
}

/*
 * A pooled hitbox moves along MoveVec, scaled by its x scale, each physics step. On its first
 * contact with a SpawnedObject it damages that object, deactivates itself, and plays a death sound
 * and a slash-hit effect. Create places, mirrors and re-arms it for reuse.
 */
using UnityEngine;

public class AttackObject : MonoBehaviour
{
	[SerializeField]
	public Vector3 MoveVec;
	private bool IsHit { get; set; }

	
	void Start()
	{
		IsHit = false;
	}

	void FixedUpdate()
	{
		this.transform.position += MoveVec * this.transform.localScale.x * Time.fixedDeltaTime;
	}

	
	void OnTriggerEnter2D( Collider2D col )
	{
		if( false == IsHit )
		{
			SpawnedObject hitObject = col.gameObject.GetComponent< SpawnedObject >();
			
			if( null != hitObject )
			{
				hitObject.Damage();
				// IsHit keeps every later OnTriggerEnter2D call from doing anything until Create
				// clears it.
				IsHit = true;

				this.gameObject.SetActive(false);

				SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundManager.AudioSE.AUDIO_DIE,1.0f);
				// ±¬’®

				SingletonMonoBehaviour<EffectManager>.Instance.CreateEffect( EffectManager.EffectType.EFFECT_SLASH_HIT, col.transform.position, false, true );
			}
		}
	}
	public void Create( Vector3 pos, Vector3 velocity, bool isTurn )
	{
		this.transform.position = pos;
		this.transform.localScale = new Vector3( isTurn ? -1.0f : 1.0f, 1.0f, 1.0f );
		MoveVec = isTurn ? -velocity : velocity;

		this.gameObject.SetActive( true );
		IsHit = false;
	}
}

/*
 * An enemy projectile that holds a constant horizontal velocity and kills itself on any collision
 * or player hit, with an erase sound and a hit effect.
 */
using UnityEngine;

public class BulletEnemy : EnemyObject
{
	public Vector2 MoveVec = Vector2.right;

	Rigidbody2D m_rigidbody;
	protected override void OnStart()
	{
		m_rigidbody = this.gameObject.GetComponent< Rigidbody2D >();
	}
	
	protected override void OnUpdate()
	{
		// Rewritten every frame, so outside forces never change the bullet's course for long.
		m_rigidbody.velocity = MoveVec;
	}

	void OnCollisionEnter2D( Collision2D col )
	{
		kill();
	}

	protected override void OnHitTrigger()
	{
		kill();

	}

	public override void Create( Vector3 pos, bool dirRight )
	{
		base.Create(pos, dirRight);

		// Speed is XDirectionVec, as set by the base Create, times Vector2.right.
		MoveVec = XDirectionVec * Vector2.right;
	}

	protected override void kill()
	{
		base.kill();

		SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundManager.AudioSE.AUDIO_BULLET_ERACE,1.0f);
		SingletonMonoBehaviour<EffectManager>.Instance.CreateEffect( EffectManager.EffectType.EFFECT_BULLET_HIT, transform.position, false, true );
		this.gameObject.SetActive( false );		
	}

}

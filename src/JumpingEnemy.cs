/*
 * An enemy that hops toward the player when it is grounded, the player is within FoundRange
 * horizontally and the player is no more than FoundUnder below it. The Jump coroutine sets the
 * launch velocity and animator triggers, waits for a landing, then holds a 1.5-second cooldown. A
 * non-null JumpCoroutine blocks new jumps. Ground state comes from collision contacts with upward
 * normals. onHide and Create clear the coroutine so a pooled instance starts fresh.
 */
using UnityEngine;
using System.Collections;

public class JumpingEnemy : EnemyObject
{
	public float FoundRange = 3.84f;	// ∂¥°Â1,01–≠eÁtMtê
	public float FoundUnder = 0.32f;  	// ˛Í£˙±÷µŒµF,01–≠eÁ±÷µŒµ
	public float XVelocity = 2.0f;
	public float JumpVelocity = 3.0f;

	private bool isOnTheGround;
	private Rigidbody2D m_rigidbody;
	private Animator m_animator;
	private Coroutine JumpCoroutine;

	protected override void OnStart()
	{
		m_rigidbody = this.gameObject.GetComponent< Rigidbody2D >();
		m_animator = this.gameObject.GetComponent< Animator >();

		isOnTheGround = false;
	}

	// ºÏ≤È «∑ÒF‘⁄Ã¯‘æ…œ
	protected override void OnUpdate()
	{
		Vector2 dis = ( SingletonMonoBehaviour<GameDataManager>.Instance.Player.transform.position - transform.position );
		// dis.y is the player's height minus the enemy's, so with FoundUnder 0.32 a player 0.3
		// below triggers a jump and one 0.4 below does not.
		if ( isOnTheGround && 
		    	(Mathf.Abs( dis.x ) < FoundRange) &&
		    	dis.y > -FoundUnder &&
		    	(null==JumpCoroutine))
		{
			// ”–Ã¯‘æ
			JumpCoroutine = StartCoroutine( Jump() );
		}

	}

	protected override void onHide()
	{
		m_animator.ResetTrigger("tJump");
		m_animator.ResetTrigger("tLand");

		StopAllCoroutines();
		JumpCoroutine = null;
	}
	// ÃÌº”Ã¯‘æ
	// ”Ò∂
	private IEnumerator Jump()
	{
		if( SingletonMonoBehaviour<GameDataManager>.Instance.Player != null ) 
		{

			// ﬂÀÿ˜F‘≥◊±Í
			// x’˙M¬†Œªﬂ∆∞£¨Ω¬£Ù≥…Õ≥ Ù–‘¡Ïÿ
			Vector2 distance = ( SingletonMonoBehaviour<GameDataManager>.Instance.Player.transform.position - transform.position );
			// Only the sign of the distance matters; a player to the left gives (-XVelocity,
			// JumpVelocity).
			Vector2 vec = new Vector2(distance.x < 0.0f ? -XVelocity : XVelocity, JumpVelocity);
			IsDirectionRight = vec.x > 0.0f;
			m_rigidbody.velocity = vec;
			// Cleared at launch so the wait loop below lasts until a new landing contact.
			isOnTheGround = false;
			m_animator.ResetTrigger("tLand");
			m_animator.SetTrigger("tJump");
		}

		while( false == isOnTheGround )
		{
			yield return null;
		}

		yield return new WaitForSeconds(1.5f);
		JumpCoroutine = null;
	}
	
	void OnCollisionEnter2D( Collision2D col )
	{
		for( int i = 0; i < col.contacts.Length; i ++ )
		{
			//  ˛Í¨K◊Î’≈√Ê£ı«∞◊¥Ã¨
			if( col.contacts[i].normal.y > 0.0f  &&
			    false == isOnTheGround )
			{
				m_animator.ResetTrigger("tJump");
				m_animator.SetTrigger("tLand");
				isOnTheGround = true;
			}
		}
	}

	void OnCollisionExit2D( Collision2D col )
	{
		for( int i = 0; i < col.contacts.Length; i ++ )
		{
			//  ˛π˚¡◊Î’≈√Ê£∫«∞◊¥Ã¨
			if( col.contacts[i].normal.y > 0.0f  )
			{
				// Leaving any contact that has an upward normal marks the enemy as airborne.
				isOnTheGround = false;
			}
		}
	}
	
	public override void Create( Vector3 pos, bool dirRight )
	{
		if( null != JumpCoroutine )
		{
			StopCoroutine(JumpCoroutine);
			JumpCoroutine = null;
		}

		isOnTheGround = false;
		
		base.Create( pos, dirRight );
	}
	protected override void kill()
	{
		base.kill();

		this.gameObject.SetActive( false );
	}
}

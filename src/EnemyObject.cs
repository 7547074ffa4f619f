/*
 * Base enemy that adds life, a hit shake, item drops and contact damage to SpawnedObject.
 * Subclasses hook in through OnStart, OnUpdate and OnHitTrigger and override kill. Damage lowers
 * life, kills at zero, and otherwise starts a short shake whose offset, DamageMoveVec, subclasses
 * add to their position.
 */
using UnityEngine;
using System.Collections;


public class EnemyObject : SpawnedObject
{
	protected Vector3 DamageMoveVec;
	protected Coroutine DamageMoveCoroutine;

	public int DropItem = 1;
	public int DamagePoint = 1;
	public int LifeMax = 1;

	protected int m_life = 1;

	void Start ()
	{
		DamageMoveVec = Vector3.zero;
		DamageMoveCoroutine = null;
		m_life = LifeMax;

		OnStart();
	}
	

	void Update ()
	{
		// Move Character
		this.transform.localScale = new Vector3( -XDirectionVec, 1.0f,1.0f );


		OnUpdate();
	}

	public override void Damage()
	{
		m_life--;
		if( m_life <= 0 )
		{
			kill();
		}

		// A subclass kill may deactivate the object, and a coroutine cannot start on an inactive
		// object, so the shake is skipped.
		if( false == this.gameObject.activeInHierarchy )
		{
			return;
		}


		// Any shake already running is stopped first, so only one coroutine writes DamageMoveVec.
		if( null != DamageMoveCoroutine )
		{
			StopCoroutine(DamageMoveCoroutine);
			DamageMoveCoroutine = null;
		}
		DamageMoveCoroutine = StartCoroutine(DamageMove());
	}

	protected IEnumerator DamageMove()
	{
		float startTime = Time.time;
		// The offset of 0.02 units flips sign every two frames for 0.25 seconds, then returns to
		// zero.
		DamageMoveVec = Vector3.right * 2.0f / 100.0f;
		while(Time.time - startTime < 0.25f)
		{
			DamageMoveVec *= -1.0f;
			yield return null;
			yield return null;
		}

		DamageMoveVec = Vector3.zero;
		DamageMoveCoroutine = null;

		yield break;
	}

	public override void Create( Vector3 pos, bool dirRight  )
	{
		m_life = LifeMax;
		base.Create( pos, dirRight );
	}
	protected override void kill()
	{
		base.kill();

		DropRandomItem();
	}

	public void DropRandomItem()
	{
		// ÷∆◊˜—⁄æÆ
		SingletonMonoBehaviour<EffectManager>.Instance.CreateEffect( EffectManager.EffectType.EFFECT_SMOKE, transform.position, false, true );
		if( DropItem <= 0 )
		{
			return;
		}
		
		// 1tool(ÕÓæŸ!Ë∏‡CÜÙzìçÕ≠í¿◊£˜ L™2 þ≈ ˝ÎÚ£∂ ˆ)^1 ß‘•H”–UÜÊ»≥x˙°
		int dropOneHeart = Random.Range( 0, 10 );

		if( 0 >= dropOneHeart )
		{
			// Create Heart
			SingletonMonoBehaviour<ItemManager>.Instance.CreateItem( ItemManager.ItemType.ITEM_HEART, transform.position, false, null );

		}
		else
		{

			// ^1 ß£¨ »•UÜÊ»ŸΩ˝˚
			// Create Gold
			for(int i = 0; i < DropItem; i++)
			{
				//ª@Á`±–°ÊgrayGemstone
				//ª@øló‡SÙçÕ≠∞_°˚£ˆˇ
				SingletonMonoBehaviour<ItemManager>.Instance.CreateItem( ItemManager.ItemType.ITEM_GOLD, transform.position, false, null );
			}	
		}
	}
	void OnTriggerEnter2D( Collider2D col )
	{
		// ˛Í£˙ÿM÷±“Õÿ ˝
		if( col.gameObject.layer == LayerMask.NameToLayer("Player") )
		{

			// œÚÕÊº“‘¥üIüH°æ˰√Φ∆ †ﬂ∆∞(ª@”Oœ~ «º”ºı—™£˛)
			SingletonMonoBehaviour<GameDataManager>.Instance.Player.Damage( DamagePoint, (col.transform.position.x < transform.position.x) );

			// πÓ‰Ξ@…÷¯ËÔ¿Õ∞ˆÎπÕÓÙ±ÈIπÓËÎ˜m
			OnHitTrigger();
		}
	}

}

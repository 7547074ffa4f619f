/*
 * An enemy that swings between From and From + MoveTo on a sine wave with a period of Cycle
 * seconds, plus the damage shake.
 */
using UnityEngine;

public class FloatingEnemy : EnemyObject
{
	public Vector3 From; // ß»˚ !Ë∑‹
	public Vector3 MoveTo = Vector3.zero; // an(a ˝√Œª∆∆…˘°ˆ€™_L Õ…˙J∂~ 
	public float Cycle = 1.0f; // ®ÆMt

	protected override void OnStart()
	{
		From = transform.position;
	}
	
	protected override void OnUpdate()
	{
		// pos runs from 0 to 1; at Time.time = Cycle/4 it is 1, which puts the enemy at From +
		// MoveTo.
		float pos = 0.5f + ( Mathf.Sin( Time.time * 1.0f / Cycle * 2.0f * Mathf.PI ) / 2.0f );

		transform.position = Vector3.Lerp( From, From + MoveTo, pos ) + DamageMoveVec;
		
	}

	public override void Create( Vector3 pos, bool dirRight  )
	{
		base.Create( pos, dirRight );
		From = transform.position;
	}

	protected override void kill()
	{
		base.kill();

		this.gameObject.SetActive( false );
	}
}

/*
 * Damages the player by their full current Life for as long as they stay in this trigger.
 */
using UnityEngine;

public class DeathEvent : SpawnedObject
{
	void OnTriggerStay2D( Collider2D col )
	{
		if( col.gameObject.layer == LayerMask.NameToLayer("Player") )
		{
			SingletonMonoBehaviour<GameDataManager>.Instance.Player.Damage( SingletonMonoBehaviour<GameDataManager>.Instance.Life, false );
		}
	}
}

/*
 * While a Player-layer collider stays in this trigger, StageManager is told each step to set
 * m_StageID.
 */
using UnityEngine;

public class AreaChandeEvent : SpawnedObject
{
	public int m_StageID;
	
	void OnTriggerStay2D( Collider2D col )
	{
		if( col.gameObject.layer == LayerMask.NameToLayer("Player") )
		{
			SingletonMonoBehaviour<StageManager>.Instance.SetStage( m_StageID, true );
		}
	}
}

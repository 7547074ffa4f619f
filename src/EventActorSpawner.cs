/*
 * Spawns an event actor of the inspector-chosen type through the EventObjectManager singleton, at
 * this position plus m_SpawnOffset, facing DirRight.
 */
using UnityEngine;

public class EventActorSpawner : ObjectSpawner
{
	/// <summary>
	/// EventActorの種類 インスペクタから指定
	/// </summary>
	public EventObjectManager.EventObjectType m_ActorType;

	public Vector3 m_SpawnOffset=Vector3.zero;

	/// <summary>
	/// EventActorを召喚する
	/// </summary>
	protected override void onSpawn()
	{
		// EventActorを召喚する
		spawned = SingletonMonoBehaviour<EventObjectManager>.Instance.CreateActor(m_ActorType, transform.position+m_SpawnOffset, DirRight,this);
	}
}

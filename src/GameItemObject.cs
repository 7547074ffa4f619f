using UnityEngine;

/// <summary>
/// Base of the pickups: whatever enters its trigger is handed to OnItemAction.
/// </summary>
public class GameItemObject : SpawnedObject
{
	// 吸い寄せられているか
	public bool IsAtracted { get; set; }

	void OnTriggerEnter2D( Collider2D col )
	{
		OnItemAction( col );
	}

	protected virtual void OnItemAction( Collider2D col )
	{

	}
}

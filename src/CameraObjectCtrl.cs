/*
 * Objects that enter this camera trigger are spawned through their ObjectSpawner, and
 * SpawnedObjects that leave it are hidden.
 */
using UnityEngine;

public class CameraObjectCtrl : MonoBehaviour
{
	void OnTriggerEnter2D( Collider2D col )
	{
		ObjectSpawner objSpawner = col.gameObject.GetComponent< ObjectSpawner>();
		
		if( null != objSpawner )
		{
			objSpawner.Spawn();
		}
	}
	
	void OnTriggerExit2D( Collider2D col )
	{
		SpawnedObject spawnObj = col.gameObject.GetComponent< SpawnedObject >();
		
		if( null != spawnObj )
		{
			spawnObj.Hide();
		}
	}
}

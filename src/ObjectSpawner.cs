/*
 * Holds at most one spawned object at a time: Spawn calls the subclass hook onSpawn only while
 * spawned is null, and once Kill runs, CreateOnce blocks every later spawn.
 */
using UnityEngine;

public class ObjectSpawner : MonoBehaviour
{
	public bool CreateOnce=true;

	public bool DirRight;

	// すでにキルされているか
	protected bool IsAlreadyKilled;


	// 生成されたオブジェクトのキャッシュ
	protected GameObject spawned;

	public void Spawn()
	{
		if (CreateOnce && IsAlreadyKilled)
		{
			return;
		}
		
		// オブジェクトがいない場合にだけ、召喚する
		if (spawned==null)
		{
			onSpawn();
		}
	}

	protected virtual void onSpawn()
	{

	}

	public void ReleaseSpawnedEnemy()
	{
		spawned=null;
	}

	public void Kill()
	{
		IsAlreadyKilled=true;
	}
}

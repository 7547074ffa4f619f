/*
 * Base for objects a manager places with Create and removes with Hide; Start, Update and
 * FixedUpdate forward to virtual hooks, and SpawnedBy links the object to its ObjectSpawner, whose
 * cache Hide releases and which kill marks as killed.
 */
using UnityEngine;

public class SpawnedObject : MonoBehaviour
{
	protected float XDirectionVec { get { return IsDirectionRight ? 1f : -1f; } }
	
	// 左右
	public bool IsDirectionRight{get;set;}
	
	// 生成したオブジェクト管理クラス
	public	ObjectSpawner	SpawnedBy { get; protected set; }

	private void Start ()
	{
		OnStart();
	}
	
	private void Update()
	{
		OnUpdate();
	}

	private void FixedUpdate()
	{
		// Facing right gives x scale -1, facing left +1, reapplied every physics step so a
		// direction change shows without another call.
		transform.localScale = new Vector3(-XDirectionVec,1,1);
		
		OnFixedUpdate();
	}

	protected virtual void OnStart()
	{
		
	}
	
	protected virtual void OnUpdate()
	{
		
	}
	
	protected virtual void OnFixedUpdate()
	{
	
	}
	
	public virtual void Damage()
	{
		
	}
	
	/// <summary>
	/// 生成位置を登録する
	/// </summary>
	public void SetSpawnObject(ObjectSpawner spawn=null)
	{
		SpawnedBy=spawn;
	}


	// 生成したオブジェクトを初期化する
	public virtual void Create(Vector3 pos, bool dirRight)
	{
		transform.position = pos;
		IsDirectionRight = dirRight;
		gameObject.SetActive(true);
		
		OnCreate();
	}
	
	protected virtual void OnCreate()
	{
		
	}
	
	/// <summary>
	/// The spawner must be told before Hide runs, because Hide clears SpawnedBy.
	/// </summary>
	protected virtual void kill()
	{
		if (SpawnedBy!=null)
		{
			SpawnedBy.Kill();
		}
		Hide();
	}
	
	// 非表示
	public void Hide()
	{
		if (SpawnedBy!=null)
		{
			SpawnedBy.ReleaseSpawnedEnemy();
		}
		SpawnedBy=null;
		
		onHide();
		gameObject.SetActive(false);
	}

	protected virtual void onHide()
	{
		
	}

	// 当たり判定
	protected virtual void OnHitTrigger()
	{

	}
}

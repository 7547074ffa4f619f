using UnityEngine;

/// <summary>
/// Spawns the enemy type picked in the inspector through EnemyManager.
/// </summary>
public class EnemySpawner : ObjectSpawner
{
	/// <summary>
	/// 敵の種類 インスペクタから指定してリソース名を取得
	/// </summary>
	public EnemyManager.EnemyType m_EnemyType;

	/// <summary>
	/// 敵を召喚する
	/// </summary>
	protected override void onSpawn()
	{
		// 敵を召喚する
		spawned = SingletonMonoBehaviour<EnemyManager>.Instance.CreateEnemy(m_EnemyType, transform.position, DirRight,this);
	}
}

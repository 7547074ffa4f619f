using UnityEngine;

/// <summary>
/// Spawns the treasure box type picked in the inspector through GimickManager.
/// </summary>
public class GimickSpawner : ObjectSpawner
{
	/// <summary>
	/// 宝箱の種類 インスペクタから指定
	/// </summary>
	public GimickManager.GimickType m_GimickType;

	/// <summary>
	/// 宝箱を召喚する
	/// </summary>
	protected override void onSpawn()
	{
		// 宝箱を召喚する
		spawned = SingletonMonoBehaviour<GimickManager>.Instance.CreateGimick(m_GimickType, transform.position, DirRight,this);
	}
}

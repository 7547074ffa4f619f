using UnityEngine;

/// <summary>
/// Spawns the item type picked in the inspector through ItemManager.
/// </summary>
public class ItemSpawner : ObjectSpawner
{
	/// <summary>
	/// アイテムの種類 インスペクタから指定
	/// </summary>
	public ItemManager.ItemType m_ItemType;

	/// <summary>
	/// アイテムを召喚する
	/// </summary>
	protected override void onSpawn()
	{
		// アイテムを召喚する
		spawned = SingletonMonoBehaviour<ItemManager>.Instance.CreateItem(m_ItemType, transform.position, DirRight,this);
	}
}

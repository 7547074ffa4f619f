using UnityEngine;

/// <summary>
/// A treasure box. A hit opens it once: it drops its gold coins and plays its event, and its
/// spawner is killed so that it never comes back.
/// </summary>
public class GimickObject : SpawnedObject
{
	/// <summary>
	/// 落とす金貨の数 インスペクタから指定
	/// </summary>
	public int m_GoldNum;

	/// <summary>
	/// 開けたときのイベント インスペクタから指定
	/// </summary>
	public GameEventManager.GameEventType m_EventType;

	private bool IsOpened { get; set; }

	public override void Damage()
	{
		if( IsOpened )
		{
			return;
		}
		IsOpened = true;

		if( SpawnedBy != null )
		{
			SpawnedBy.Kill();
		}

		for( int i = 0; i < m_GoldNum; i++ )
		{
			SingletonMonoBehaviour<ItemManager>.Instance.CreateItem( ItemManager.ItemType.ITEM_GOLD, transform.position, false, null );
		}

		if( m_EventType != GameEventManager.GameEventType.EVENT_NONE )
		{
			SingletonMonoBehaviour<GameEventManager>.Instance.PlayEvent( m_EventType );
		}
	}

	// 生成したオブジェクトを初期化する
	public override void Create( Vector3 pos, bool dirRight )
	{
		// A pooled box comes back closed.
		IsOpened = false;
		base.Create( pos, dirRight );
	}
}

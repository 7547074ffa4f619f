/*
 * Singleton table of appear points keyed by integer id, used to move every child of this object to
 * a stored point or to GameDataManager's respawn position. AddPoint overwrites a duplicate id,
 * GetPoint returns Vector2.zero for an unknown id, and ClearPoint empties the table.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerAppearManager : SingletonMonoBehaviour <PlayerAppearManager>
{
	private Dictionary< int, Vector2 > m_AppearPoint;
	void Awake()
	{
		m_AppearPoint = new Dictionary< int, Vector2 >();
	}

	// ÃÌº”µ„
	public void AddPoint( int id, Vector2 pos )
	{
		m_AppearPoint[id] = pos;
	}
	// ªÒ»°µ„
	public Vector2 GetPoint( int id )
	{
		if( m_AppearPoint.ContainsKey( id ) )
		{
			return m_AppearPoint[id];
		}
		return Vector2.zero;
	}

	// …Ë÷√◊”º˛∂‘œÛµƒŒª÷√
	public void SetPointChildren( int id )
	{
		// ªÒ»°µ„
		Vector2 pos = GetPoint( id );
		
		int children = transform.childCount;
		
		// …Ë÷√◊”º˛∂‘œÛŒª÷√
		for( int i = 0; i < children; ++ i )
		{
			// The Vector2 converts to a Vector3 with z of 0.
			transform.GetChild(i).position = pos;
		}
	}
	// …Ë÷√ø™ ºµ„
	public void SetRespawnPointChildren()
	{
		// ªÒ»°µ„
		Vector2 pos = SingletonMonoBehaviour<GameDataManager>.Instance.RespawnPosition;
		
		int children = transform.childCount;
		
		// …Ë÷√◊”º˛∂‘œÛŒª÷√
		for( int i = 0; i < children; ++ i )
		{
			transform.GetChild(i).position = pos;
		}
	}
	
	// «Â≥˝µ„
	public void ClearPoint()
	{
		m_AppearPoint.Clear();
	}
}

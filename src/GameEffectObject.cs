using UnityEngine;

/// <summary>
/// Base of every effect: it drifts by m_Velocity each physics step and is reused by EffectManager.
/// </summary>
public class GameEffectObject : MonoBehaviour
{
	/// <summary>
	/// World units per second; the hero's death fragments fly by it.
	/// </summary>
	public Vector3 m_Velocity;

	void Awake()
	{
		OnAwake();
	}

	void FixedUpdate()
	{
		transform.position += m_Velocity * Time.fixedDeltaTime;

		OnFixedUpdate();
	}

	protected virtual void OnAwake()
	{

	}

	protected virtual void OnFixedUpdate()
	{

	}

	// 位置を決めて表示する
	public virtual void Create( Vector3 vecPosition )
	{
		this.gameObject.transform.position = vecPosition;

		this.gameObject.SetActive(true);
	}
}

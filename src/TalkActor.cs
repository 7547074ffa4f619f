/*
 * Shows a talk icon while the player is within m_TalkRange. On a new upward press while the player
 * is grounded and no event is playing, it starts m_EventType, first setting a respawn point 0.72
 * units to the left when this is a checkpoint.
 */
using UnityEngine;


public class TalkActor : SpawnedObject {
    /// <summary>
    /// 話しかけるイベント
    /// </summary>
    public GameEventManager.GameEventType m_EventType;
    /// <summary>
    /// セーブポイントか
    /// </summary>
    public bool IsCheckPoint;
    /// <summary>
    /// 反応範囲
    /// </summary>
    public float m_TalkRange = 0.64f;
    
    
    /// <summary>
    /// 会話アイコン
    /// </summary>
    SpriteRenderer m_talkIcon;

    /// <summary>
    /// 1フレ前の入力方向
    /// </summary>
    float oldVert;
	
    protected override void OnStart()
    {
        GameObject talkIcon = transform.FindChild("TalkIcon").gameObject;
        m_talkIcon = talkIcon.GetComponent<SpriteRenderer>();

        oldVert = 0;
	}
    /// <summary>
    /// イベント発生処理
    /// </summary>
    protected override void OnFixedUpdate()
    {
        Vector2 delta = SingletonMonoBehaviour<GameDataManager>.Instance.Player.transform.position - transform.position;
        // Compares squared lengths, so the default range of 0.64 gives a threshold of 0.4096.
        bool isIn = (delta.sqrMagnitude < m_TalkRange * m_TalkRange);
        
        m_talkIcon.enabled = isIn;
        m_talkIcon.gameObject.transform.localScale = transform.localScale;

        if (isIn)
        {
            // Faces the player: a positive x offset means the player is to the right.
            IsDirectionRight = delta.x > 0;
            // Comparing with oldVert makes this fire only on the frame the up input changes, not
            // on every frame while it is held.
            if (SingletonMonoBehaviour<GameDataManager>.Instance.Player.IsOnTheGround
                && oldVert != Input.GetAxisRaw("Vertical")
                    && Input.GetAxisRaw("Vertical") > 0 && !SingletonMonoBehaviour<GameEventManager>.Instance.IsPlayingEvent)
            {
                if (IsCheckPoint)
                {
                    var pos = transform.position + Vector3.left * 0.72f;
                    SingletonMonoBehaviour<GameDataManager>.Instance.SetRespawn(SingletonMonoBehaviour<StageManager>.Instance.CurAreaID, pos, true);
                }
                SingletonMonoBehaviour<GameEventManager>.Instance.PlayEvent(m_EventType);
            }
        }

        oldVert = Input.GetAxisRaw("Vertical");
    }
}

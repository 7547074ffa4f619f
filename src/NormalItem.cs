/*
 * A pickup that grants gold or life. Create sets it up and starts doMove, which launches it in a
 * random direction. If it has a lifetime, it blinks during its last second and is then
 * deactivated, the state the managers' Create methods look for when reusing objects. Touching the
 * player adds m_Point to gold or life through GameDataManager, plays a sound and stops the move
 * coroutine before kill.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NormalItem : GameItemObject
{
  public enum ItemType
  {
    ITEM_GOLD = 0,
    ITEM_LIFE,
  }
  public ItemType m_ItemActionType;

  public int m_Point;

  public float MoveVelocity = 0.0f;
  public float LivingCount = 0.0f;   // <0.0ならずっと残り続ける

  private bool HasLivingTime
  {
    get
    {
      return (LivingCount > 0.0f);
    }
  }

  Rigidbody2D m_rigidbody;
  SpriteRenderer m_spriteRenderer;
  Coroutine m_MoveCoroutine;

  // Use this for initialization
  protected override void OnStart()
  {
  }

  // Update is called once per frame
  protected override void OnUpdate()
  {
  }

  protected override void OnFixedUpdate()
  {
  }

  IEnumerator doMove()
  {
    Vector3 MoveVec = Vector3.up;
    // Picks a random direction over the whole circle and a speed between half and all of
    // MoveVelocity, for example 2 to 4 when MoveVelocity is 4.
    MoveVec = Quaternion.Euler(0.0f, 0.0f, Random.RandomRange(-180.0f, 180.0f)) * MoveVec;
    MoveVec *= Random.RandomRange(MoveVelocity * 0.5f, MoveVelocity * 1.0f);

    m_rigidbody.velocity = MoveVec;
    float startTime = Time.time;

    if (HasLivingTime)
    {
      while ((Time.time - startTime) < LivingCount)
      {
        // During the last second the renderer is toggled every 0.1 s, about ten flips.
        if ((LivingCount - (Time.time - startTime)) < 1.0f)
        {
          m_spriteRenderer.enabled = !m_spriteRenderer.enabled;
        }
        yield return new WaitForSeconds(0.1f);
      }
    }
    else
    {
      // With no lifetime (LivingCount zero or below) the coroutine idles forever and ends when
      // OnItemAction stops it.
      while (true)
      {
        yield return null;
      }
    }
    m_MoveCoroutine = null;
    this.gameObject.SetActive(false);
  }

  public override void Create(Vector3 vecPosition, bool dirRight)
  {
    if (m_rigidbody == null)
    {
      m_rigidbody = GetComponent<Rigidbody2D>();
    }
    if (m_spriteRenderer == null)
    {
      m_spriteRenderer = GetComponent<SpriteRenderer>();
    }
    // Re-enabled because a previous blink may have left the renderer off when the object was
    // deactivated.
    m_spriteRenderer.enabled = true;
    base.Create(vecPosition, dirRight);

    m_MoveCoroutine = StartCoroutine(doMove());
  }

  protected override void OnItemAction(Collider2D col)
  {
    if (col.gameObject.tag == "Player")
    {
      switch (m_ItemActionType)
      {
        // ゴールド
        case ItemType.ITEM_GOLD:
          SingletonMonoBehaviour<GameDataManager>.Instance.AddGold(m_Point);
          SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundManager.AudioSE.AUDIO_SCORE_ITEM);
          break;
        // HP
        case ItemType.ITEM_LIFE:
          SingletonMonoBehaviour<GameDataManager>.Instance.AddLife(m_Point);
          SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundManager.AudioSE.AUDIO_HEART_ITEM);
          break;
      }
      if (m_MoveCoroutine != null)
      {
        StopCoroutine(m_MoveCoroutine);
        m_MoveCoroutine = null;
      }
      IsAtracted = false;
      kill();
    }
  }

  // 床に落ちたとき
  void OnCollisionEnter2D(Collision2D col)
  {
    SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundManager.AudioSE.AUDIO_BOUND_GOLD);
  }
}

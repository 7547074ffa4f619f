/*
 * Plays a queued conversation in a talk window. AddTalk appends TalkTask entries and PlayTalk runs
 * them in order, driving the window's Animator with triggers built from the speaker's side,
 * CHARACTER_TRIGGER_NAME and TALKING_TYPE. Each line is typed out letter by letter with a pitched
 * click, can be completed early with the Attack button, and then waits for Attack before the next
 * line starts. Tasks are removed as they play, so the list is empty once the coroutine ends and
 * must be filled again before the next PlayTalk.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TalkManager : SingletonMonoBehaviour<TalkManager>
{
  /// <summary>
  /// CHARACTER_NAME, CHARACTER_TRIGGER_NAME and CHARACTER_VOICE_PITCH are all indexed by character
  /// ID, so an ID must be 0 to 4 and the three arrays must keep the same order.
  /// </summary>
  static readonly string[] CHARACTER_NAME =
  {
    "妖精剣士の少年",
    "魔術師の少女",
    "風の妖精\"フゥ\"",
    "土の妖精\"ドゥ\"",
    "兎商人",
  };

  static readonly string[] CHARACTER_TRIGGER_NAME =
  {
    "Tail",
    "Kate",
    "Foo",
    "Do",
    "Shop",
  };

  /// <summary>
  /// Indexed by m_FacialID, which must therefore be 0 or 1.
  /// </summary>
  static readonly string[] TALKING_TYPE =
  {
    "Talk",
    "Wait",
  };

  // デフォルトのキャラごとの声の高さ
  static readonly float[] CHARACTER_VOICE_PITCH =
  {
    1.0f,
    1.1f,
    1.3f,
    1.15f,
    0.8f,
  };

  static readonly string NAME_TEXT_PATH = "TalkWindow/NamePlate/Text";
  static readonly string TALK_TEXT_PATH = "TalkWindow/TalkBalloon/Text";

  Animator m_animator;

  Text NameTextUI;
  Text TalkTextUI;

  public class TalkTask
  {
    public int m_CharacterID;
    public int m_FacialID;
    public string m_Name;
    public string m_Text;
    public bool m_IsRight;
    public bool m_WaitDecide;  // 決定を待つかどうか

    public TalkTask(int chara, int facial, string text, bool right, bool btn = true)
    {
      m_CharacterID = chara;
      m_FacialID = facial;
      m_Name = CHARACTER_NAME[chara];
      m_Text = text;
      m_IsRight = right;
      m_WaitDecide = btn;
    }
  }

  List<TalkTask> m_TaskList;

  // Use this for initialization
  void Awake()
  {
    m_animator = GetComponent<Animator>();

    GameObject NameTextObj = gameObject.transform.FindChild(NAME_TEXT_PATH).gameObject;
    NameTextUI = NameTextObj.GetComponent<Text>();
    GameObject TalkTextObj = gameObject.transform.FindChild(TALK_TEXT_PATH).gameObject;
    TalkTextUI = TalkTextObj.GetComponent<Text>();

    m_TaskList = new List<TalkTask>();
  }

  /****************************************/
  // 会話を追加
  public void AddTalk(int chara, int facial, string text, bool right, bool btn = true)
  {
    m_TaskList.Add(new TalkTask(chara, facial, text, right, btn));
  }
  // 会話を追加
  public void AddTalk(TalkTask tt)
  {
    m_TaskList.Add(tt);
  }

  public Coroutine PlayTalk()
  {
    return StartCoroutine(playTalkTask());
  }

  // 会話を演出するタスク
  IEnumerator playTalkTask()
  {
    float TextSpeed = 0.025f;

    // 会話を始める
    m_animator.SetTrigger("tEnter");

    bool preTalkRight = false;
    bool rightSetEnd = false;
    bool leftSetEnd = false;

    // Sets the idle pose for the first right-side speaker and the first left-side speaker found,
    // stopping as soon as both sides are set.
    for (int i = 0;i < m_TaskList.Count;i++)
    {
      if (m_TaskList[i].m_IsRight && rightSetEnd == false)
      {
        string waitTrigger = "tRight" + CHARACTER_TRIGGER_NAME[m_TaskList[i].m_CharacterID] + "Wait";
        m_animator.SetTrigger(waitTrigger);
        rightSetEnd = true;
      }
      if (m_TaskList[i].m_IsRight == false && leftSetEnd == false)
      {
        string waitTrigger = "tLeft" + CHARACTER_TRIGGER_NAME[m_TaskList[i].m_CharacterID] + "Wait";
        m_animator.SetTrigger(waitTrigger);
        leftSetEnd = true;
      }
      if (rightSetEnd && leftSetEnd)
      {
        break;
      }
    }
    yield return null;

    while (m_TaskList.Count > 0)
    {
      // 一旦トリガーを消します...
      resetTriggers();

      // 名前変更
      var task = m_TaskList[0];
      NameTextUI.text = task.m_Name;
      // 会話の前に入れるトリガーを求めて発動
      {
        string talk = task.m_Text;
        string talkSideTrigger = (task.m_IsRight) ? "tRight" : "tLeft";
        // preTalkRight starts false, so the side trigger fires for a first line on the right but
        // not for a first line on the left.
        if (preTalkRight != task.m_IsRight)
        {
          // 左右入れ替えの時だけ
          m_animator.SetTrigger(talkSideTrigger);
        }
        string talkTrigger = talkSideTrigger + CHARACTER_TRIGGER_NAME[task.m_CharacterID] + TALKING_TYPE[task.m_FacialID];
        m_animator.SetTrigger(talkTrigger);

        float startTime = Time.realtimeSinceStartup;
        int soundCnt = 0;
        while (true)
        {
          float curTime = Time.realtimeSinceStartup - startTime;
          // 表示したい文字数(残り文字列)を求める
          int TextCount = Mathf.Min((int)(curTime / TextSpeed), talk.Length);
          // soundCnt rises once per frame, so the click plays on the 5th frame of a line and then
          // every 4th frame after that (9th, 13th, and so on).
          if (soundCnt >= 4)
          {
            soundCnt = 0;
            // 4回に一回可変ピッチでクリック鳴らす
            SoundManager.Instance.Play(SoundManager.AudioSE.AUDIO_TALK, CHARACTER_VOICE_PITCH[task.m_CharacterID]);
          }

          TalkTextUI.text = talk.Substring(0, TextCount);
          // 指定された文字数より多いか更新が終わって入れば止める
          // 決定ボタンを押したとき、もし入力を受け入れるようになっていれば
          if (TextCount >= talk.Length || Input.GetButtonDown("Attack"))
          {
            // 会話終わり
            TalkTextUI.text = talk;
            // Moves to the next frame so that the Attack press that skipped the typing is not read
            // again by the wait loop below.
            yield return null;
            break;
          }

          soundCnt++;
          yield return null;
        }
      }

      // 会話後に入れるトリガーを求めて発動
      {
        string talkSideTrigger = (task.m_IsRight) ? "tRight" : "tLeft";
        string waitTrigger = talkSideTrigger + CHARACTER_TRIGGER_NAME[task.m_CharacterID] + "Wait";
        m_animator.SetTrigger(waitTrigger);
      }

      while (true)
      {
        if (Input.GetButtonDown("Attack"))
        {
          break;
        }
        yield return null;
      }

      preTalkRight = task.m_IsRight;

      m_TaskList.RemoveAt(0);
      yield return null;
    }

    // 会話終わりの見送り
    m_animator.SetTrigger("tExit");
    m_animator.SetTrigger("tLeft");
    yield return null;

    // tExitに指定されたアニメーションが終わるのを待つ
    AnimatorStateInfo animInfo = m_animator.GetCurrentAnimatorStateInfo(0);
    while (animInfo.IsName("Base Layer.TalkWindowExit") && animInfo.normalizedTime < 1.0f)
    {
      yield return null;
      animInfo = m_animator.GetCurrentAnimatorStateInfo(0);
    }
    resetTriggers();

    yield break;
  }

  void resetTriggers()
  {
    m_animator.ResetTrigger("tRight");
    m_animator.ResetTrigger("tLeft");
    m_animator.ResetTrigger("tEnter");
    m_animator.ResetTrigger("tExit");
  }
}

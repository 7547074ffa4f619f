/*
 * Draws the main HUD from GameDataManager state. Awake builds one heart gauge per
 * MAX_HEART_BASE_NUM on MainCanvas and finds, by scene path, the gold counter, the held-item
 * icons, the fade image and its Animator. Update rebuilds the hearts, gold count and icon
 * visibility from scratch each frame. FadeOut and FadeIn start coroutines that fire an animator
 * trigger and finish once the fade state has played through, so callers can yield on the returned
 * Coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainUIManager : SingletonMonoBehaviour<MainUIManager>
{
  static readonly string HEART_GAUGE_PATH = "Prefabs/UI/HeartGauge";
  static readonly string IN_GAUGE_PATH = "Gauge";

  private Image[] LifeGauges;
  private SpriteCounter Gold;

  private Image UIFadeOut;
  private Image UIHaveFoo;
  private Image UIHaveDo;
  private Image UIHaveKonbu;
  private Image UIHaveNegi;
  private Image UIHaveTofu;
  private Image UIHaveMiso;

  private Animator UIFadeOutAnim;

  private Camera MainCamera;

  void Awake()
  {
    LifeGauges = new Image[SingletonMonoBehaviour<GameDataManager>.Instance.MAX_HEART_BASE_NUM];

    GameObject heartGauge = Resources.Load(HEART_GAUGE_PATH) as GameObject;
    Transform UICanvas = GameObject.Find("MainCanvas").transform;

    for (int i = 0;i < SingletonMonoBehaviour<GameDataManager>.Instance.MAX_HEART_BASE_NUM;i++)
    {
      GameObject gauge = Instantiate(heartGauge);
      gauge.transform.parent = UICanvas;
      // Hearts sit in one row 28 units apart, starting at x = -282: heart 0 at -282, heart 1 at
      // -254, heart 2 at -226.
      gauge.transform.localPosition = new Vector2(-282 + i * 28, 152);
      gauge.transform.localScale = Vector3.one;

      GameObject inGauge = gauge.transform.FindChild(IN_GAUGE_PATH).gameObject;
      LifeGauges[i] = inGauge.GetComponent<Image>();
    }


    Gold = GameObject.Find("MainCanvas/Gold").GetComponent<SpriteCounter>();
    UIHaveFoo = GameObject.Find("MainCanvas/HaveItem/Foo").GetComponent<Image>();
    UIHaveDo = GameObject.Find("MainCanvas/HaveItem/Do").GetComponent<Image>();
    UIHaveKonbu = GameObject.Find("MainCanvas/HaveItem/Konbu").GetComponent<Image>();
    UIHaveNegi = GameObject.Find("MainCanvas/HaveItem/Negi").GetComponent<Image>();
    UIHaveTofu = GameObject.Find("MainCanvas/HaveItem/Tofu").GetComponent<Image>();
    UIHaveMiso = GameObject.Find("MainCanvas/HaveItem/Miso").GetComponent<Image>();
    UIFadeOut = GameObject.Find("MainCanvas/FadeOut").GetComponent<Image>();
    UIFadeOutAnim = GameObject.Find("MainCanvas/FadeOut").GetComponent<Animator>();

    MainCamera = Camera.main;
  }

  // Update is called once per frame
  void Update()
  {
    // ライフ
    for (int i = 0;i < SingletonMonoBehaviour<GameDataManager>.Instance.MAX_HEART_BASE_NUM;i++)
    {
      // Cleared first because the loop below only adds halves.
      LifeGauges[i].fillAmount = 0.0f;
    }
    // Each heart holds two life points, and life point i fills half of heart i / 2. With Life 5,
    // hearts 0 and 1 reach 1.0 and heart 2 reaches 0.5. MAX_LIFE_MAX must not exceed twice
    // MAX_HEART_BASE_NUM, or posID runs past the end of LifeGauges.
    for (int i = 0;i < GameDataManager.MAX_LIFE_MAX;i++)
    {
      int posID = i / 2;
      if (i < SingletonMonoBehaviour<GameDataManager>.Instance.Life)
      {
        LifeGauges[posID].fillAmount += 0.5f;
      }
    }

    Gold.SetCount(SingletonMonoBehaviour<GameDataManager>.Instance.Gold);

    UIHaveFoo.enabled = SingletonMonoBehaviour<GameDataManager>.Instance.GameFlag[GameDataManager.GameFlagType.FLAG_GET_FUU];
    UIHaveDo.enabled = SingletonMonoBehaviour<GameDataManager>.Instance.GameFlag[GameDataManager.GameFlagType.FLAG_GET_DO];
    UIHaveKonbu.enabled = SingletonMonoBehaviour<GameDataManager>.Instance.GameFlag[GameDataManager.GameFlagType.FLAG_GET_KONBU];
    UIHaveNegi.enabled = SingletonMonoBehaviour<GameDataManager>.Instance.GameFlag[GameDataManager.GameFlagType.FLAG_GET_NEGI];
    UIHaveTofu.enabled = SingletonMonoBehaviour<GameDataManager>.Instance.GameFlag[GameDataManager.GameFlagType.FLAG_GET_TOFU];
    UIHaveMiso.enabled = SingletonMonoBehaviour<GameDataManager>.Instance.GameFlag[GameDataManager.GameFlagType.FLAG_GET_MISO];
  }


  /****************************************/
  public Coroutine FadeOut()
  {
    // UIが無ければ終わり
    if (UIFadeOut != null)
    {
      return StartCoroutine(fadeOutRoutine());
    }
    return null;
  }

  public Coroutine FadeIn()
  {
    // UIが無ければ終わり
    if (UIFadeOut != null)
    {
      return StartCoroutine(fadeInRoutine());
    }
    return null;
  }

  public IEnumerator fadeOutRoutine()
  {
    UIFadeOut.enabled = true;
    UIFadeOutAnim.SetTrigger("tPampkinFadeOut");
    // Lets one frame pass so the animator can act on the trigger; without it the state check below
    // would still see the previous state and the wait would end at once.
    yield return null;
    // Waits while the fade-out state is playing and not yet finished. The image is left enabled
    // afterwards, so the screen stays covered.
    while (UIFadeOutAnim.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.PampkinFadeOut") == true && UIFadeOutAnim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
    {
      yield return null;
    }

  }

  public IEnumerator fadeInRoutine()
  {
    UIFadeOut.enabled = true;
    UIFadeOutAnim.SetTrigger("tPampkinFadeIn");
    yield return null;
    while (UIFadeOutAnim.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.PampkinFadeIn") == true && UIFadeOutAnim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
    {
      yield return null;
    }
    UIFadeOut.enabled = false;
  }
}

/*
 * Runs scripted dialogue events. Each GameEventType maps to a private coroutine that queues lines
 * on TalkManager, plays them, and then changes GameDataManager flags or gold, the music or the
 * scene. PlayEvent is the entry point: it resets the player's coroutines, drops EVENT_NONE, and
 * starts PlayEventWithCommon. That method waits the per-type delay from DIC_DELAY, pauses the
 * scene, runs the mapped routine to its end and unpauses. Routines share state only through
 * GameDataManager flags, so one event's outcome decides which branch a later event takes; for
 * example, FooHowTo sets FLAG_GET_FUU and KateFuu reads it. WaitForSecondRealTime gives a delay
 * measured in real time rather than scaled game time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameEventManager : SingletonMonoBehaviour<GameEventManager>
{
    /// <summary>
    /// EVENT_NONE is 0 and the other values follow in declaration order as 1 to 11, so PlayEvent's
    /// "greater than EVENT_NONE" test accepts every real event. A new value needs an entry in
    /// DIC_DELAY and in the constructor's eventTable, because PlayEventWithCommon indexes both and
    /// a missing key makes the Dictionary indexer throw KeyNotFoundException.
    /// </summary>
    public enum GameEventType
    {
        EVENT_NONE = 0,
        EVENT_DEAD,
        EVENT_KATE_OP,
        EVENT_KATE_1ST,
        EVENT_KATE_2ND,
        EVENT_FOO_FIRST,
        EVENT_DO_FIRST,
        EVENT_SHOP_KONBU,
        EVENT_SHOP_NEGI,
        EVENT_KATE_ED,
        EVENT_KATE_HOLE,
        EVENT_KATE_PILLAR_HALL
    }
    /// <summary>
    /// Set to true when PlayEventWithCommon starts, which includes the delay before the pause, and
    /// reset only after UnPause. The private setter means only this class can change it.
    /// </summary>
    public bool IsPlayingEvent { get; private set; }
    public GameObject m_PauseRoot;

    /// <summary>
    /// Maps each event to its dialogue routine. Values are stored as System.Delegate and cast back
    /// to EventRoutineDelegate in PlayEventWithCommon, so each value must be created as that
    /// delegate type or the cast throws InvalidCastException. EVENT_NONE has no entry.
    /// </summary>
    private Dictionary<GameEventType, System.Delegate> eventTable;
    /// <summary>
    /// The shape every event routine shares: no arguments, and it returns an IEnumerator that is
    /// run with StartCoroutine.
    /// </summary>
    private delegate IEnumerator EventRoutineDelegate();
    /// <summary>
    /// Seconds waited in scaled game time, through WaitForSeconds, between starting an event and
    /// pausing the scene. For example, EVENT_DEAD waits 1.25 s and EVENT_KATE_ED waits 2.0 s before
    /// their dialogue, while zero entries go straight on. All twelve enum values have an entry,
    /// EVENT_NONE included.
    /// </summary>
    private static readonly Dictionary<GameEventType, float> DIC_DELAY = new Dictionary<GameEventType, float>
    {
        { GameEventType.EVENT_NONE, 0.0f  },
        { GameEventType.EVENT_DEAD, 1.25f },
        { GameEventType.EVENT_KATE_OP, 0.0f },
        { GameEventType.EVENT_KATE_1ST, 0.0f  },
        { GameEventType.EVENT_KATE_2ND, 0.0f  },
        { GameEventType.EVENT_FOO_FIRST, 0.25f },
        { GameEventType.EVENT_DO_FIRST, 0.25f },
        { GameEventType.EVENT_SHOP_KONBU, 0.0f },
        { GameEventType.EVENT_SHOP_NEGI, 0.0f },
        { GameEventType.EVENT_KATE_ED, 2.0f },
        { GameEventType.EVENT_KATE_HOLE, 0.0f },
        { GameEventType.EVENT_KATE_PILLAR_HALL, 0.0f }
    };

    /// <summary>
    /// Fills eventTable in the constructor so the table exists before any PlayEvent call. Each
    /// delegate binds to this instance's private routine. There are eleven entries for the twelve
    /// enum values, because EVENT_NONE is left out.
    /// </summary>
    public GameEventManager()
    {
        this.eventTable = new Dictionary<GameEventType, System.Delegate>();
        this.eventTable[GameEventType.EVENT_KATE_OP] = new EventRoutineDelegate(this.OpeningTalk);
        this.eventTable[GameEventType.EVENT_DEAD] = new EventRoutineDelegate(this.DeadTalk);
        this.eventTable[GameEventType.EVENT_KATE_1ST] = new EventRoutineDelegate(this.KateFuu);
        this.eventTable[GameEventType.EVENT_KATE_2ND] = new EventRoutineDelegate(this.KateDo);
        this.eventTable[GameEventType.EVENT_FOO_FIRST] = new EventRoutineDelegate(this.FooHowTo);
        this.eventTable[GameEventType.EVENT_DO_FIRST] = new EventRoutineDelegate(this.DoHowTo);
        this.eventTable[GameEventType.EVENT_SHOP_KONBU] = new EventRoutineDelegate(this.ShopKonbu);
        this.eventTable[GameEventType.EVENT_SHOP_NEGI] = new EventRoutineDelegate(this.ShopNegi);
        this.eventTable[GameEventType.EVENT_KATE_ED] = new EventRoutineDelegate(this.EndingTalk);
        this.eventTable[GameEventType.EVENT_KATE_HOLE] = new EventRoutineDelegate(this.KateHole);
        this.eventTable[GameEventType.EVENT_KATE_PILLAR_HALL] = new EventRoutineDelegate(this.KatePillarHall);
        this.IsPlayingEvent = false;
    }

    /// <summary>
    /// On the first run it queues the long intro and sets FLAG_KATE_OP_TALK; any later run takes
    /// the short exchange instead. Both paths play the queued lines and then start the first-stage
    /// BGM.
    /// </summary>
    private IEnumerator OpeningTalk()
    {
        bool haveTalked = SingletonMonoBehaviour<GameDataManager>.Instance.GameFlag[GameDataManager.GameFlagType.FLAG_KATE_OP_TALK];
        if(!haveTalked)
        {
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "と、言うわけで……", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "『コミケット89体験版』です。", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "えっ……、そういうメタな発言していいの……？", false, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "なんというか、サークルカットにはSTGって書いてたのに、いきなりACTに舵を切ったので、ストーリー作るヒマなかったんですね……", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "STG期待してきた人、本当にごめんなさい。", false, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "では、体験版のミッションとして、あなたには夕食の味噌汁の具材を買ってきてもらいます。", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "いやいや、味噌汁とか言う風貌じゃないでしょ。", false, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "具材は「昆布」「ねぎ」「豆腐」「味噌」です。", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "ステージの雰囲気と合わせる気が、まったく感じられない……。", false, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "敵や宝箱のドロップする金を溜めつつ、途中の商人から具材を購入していきましょう。", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "指定アイテムを全部そろえるお使いミッションだね。", false, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "でも、この体験版では「昆布」「ねぎ」以外の具材を手に入れることはできません。", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "えぇ～……。", false, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "まあ、初めての体験版ですしね。可能な限り集めて進みましょう。", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "ちなみに、道中私が先回りしてますが、話すとチェックポイントになります。死亡時はそこからやり直しです。", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "先回りできるなら、君が食材買えばいいんじゃ……？", false, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "率先して女性を助ける男性はモテます。", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "僕に任せてください！！", false, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "それでは……、レッツゴー！", true, true);
            // The flag is written after the lines are queued but before PlayTalk, so the next call
            // to this routine takes the else branch.
            SingletonMonoBehaviour<GameDataManager>.Instance.GameFlag[GameDataManager.GameFlagType.FLAG_KATE_OP_TALK] = true;
        }
        else
        {
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "ちなみに、具材が全部そろわないってことは……", false, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "はい、ステージ実装が間に合わなかったってことです。", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "あぁ～～……。", false, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "具体的にはボスがいないんですね。基本部分の実装でアップアップでした。", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "1月末のデジゲー博（ゲーム頒布イベント）にはどうにか間に合うといいですね。", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "前途は多難だなぁ……。", false, true);
        }
        // The routine stops here on PlayTalk's yielded result. The BGM call runs only once the
        // coroutine resumes past this point.
        yield return SingletonMonoBehaviour<TalkManager>.Instance.PlayTalk();
        SingletonMonoBehaviour<BGMManager>.Instance.Play(BGMManager.AudioBGM.BGM_1ST_STAGE);
        yield break;
    }

    /// <summary>
    /// Respawns the stage, pauses, restores life, applies the gold penalty, and then plays one of
    /// two dialogues. FLAG_ALREADY_DEAD decides whether this is the first death.
    /// </summary>
    private IEnumerator DeadTalk()
    {
        // Everything below waits until the yielded RespawnStage result lets this coroutine resume,
        // so the life and gold changes happen after the respawn.
        yield return SingletonMonoBehaviour<StageManager>.Instance.RespawnStage();
        // Pause is called here even though PlayEventWithCommon paused before starting this
        // routine. The matching UnPause comes from PlayEventWithCommon after this routine ends.
        SingletonMonoBehaviour<SceneManager>.Instance.Pause();
        SingletonMonoBehaviour<GameDataManager>.Instance.SetLifeMax();
        SingletonMonoBehaviour<GameDataManager>.Instance.ReduceHalfGold();
        // False only until the first death's dialogue is queued. After that, every death takes the
        // short else branch.
        if(!SingletonMonoBehaviour<GameDataManager>.Instance.GameFlag[GameDataManager.GameFlagType.FLAG_ALREADY_DEAD])
        {
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "いやぁ……、どこかの青いロボットみたいに死にましたね……", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "……正直、自分でもあんな死に方するとは思ってなかった。", false, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "でも、槍を投げる騎士みたいな死に方じゃなかったのは不幸中の幸いかもしれませんね。", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "パンツ一丁での冒険は、ちょっとヤだなぁ……", false, true);
            // Set once, so each later death reuses the short exchange.
            SingletonMonoBehaviour<GameDataManager>.Instance.GameFlag[GameDataManager.GameFlagType.FLAG_ALREADY_DEAD] = true;
        }
        else
        {
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "まあなんていうか……、がんばってくださいね。", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "優しさが傷口に染みるなぁ！！", false, true);
        }
        yield return SingletonMonoBehaviour<TalkManager>.Instance.PlayTalk();
        // Restarts the stage music after the dialogue, as OpeningTalk does.
        SingletonMonoBehaviour<BGMManager>.Instance.Play(BGMManager.AudioBGM.BGM_1ST_STAGE);
        yield break;
    }

    /// <summary>
    /// Branches on FLAG_GET_FUU, which only FooHowTo sets in this class. The routine writes no
    /// flags, so it can repeat any number of times.
    /// </summary>
    private IEnumerator KateFuu()
    {
        bool haveGot = SingletonMonoBehaviour<GameDataManager>.Instance.GameFlag[GameDataManager.GameFlagType.FLAG_GET_FUU];
        if(!haveGot)
        {
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "この上には『超ヤバいお役立ちアイテム』がある、らしいです。", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "超ヤバいって……。", false, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "ゲロヤバです。", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "ゲロとか言うんじゃありません！", false, true);
        }
        else
        {
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "妖精をアイテム扱いするのはどうなのかな……。", false, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "女の子も妖精も、自由にゲロと言える世の中であってほしいです。", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "汚いよ！", false, true);
        }
        yield return SingletonMonoBehaviour<TalkManager>.Instance.PlayTalk();
        yield break;
    }

    /// <summary>
    /// Mirrors KateFuu but reads FLAG_GET_DO, which DoHowTo sets. The route hint is queued only
    /// once that flag is true.
    /// </summary>
    private IEnumerator KateDo()
    {
        bool haveGot = SingletonMonoBehaviour<GameDataManager>.Instance.GameFlag[GameDataManager.GameFlagType.FLAG_GET_DO];
        if(!haveGot)
        {
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "この右には『超ヤバいお役立ちアイテム』がある、らしいです。", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "セリフの使いまわしは良くないと思うよ……。", false, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "別イベントで実装してるので、容量の節約とかではないです。", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "別に聞きたくないよ！！", false, true);
        }
        else
        {
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "やっぱり妖精じゃないか……。", false, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "妖精をアイテム扱いするのはいかがな物でしょう。", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "人の台詞を使いまわさないで！", false, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "ちなみに、順路は上です。壁を蹴って登ってってください。", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "順路……道の定義とは一体……。", false, true);
        }
        yield return SingletonMonoBehaviour<TalkManager>.Instance.PlayTalk();
        yield break;
    }

    /// <summary>
    /// Fixed dialogue with no flag reads or writes, so every trigger plays the same lines.
    /// </summary>
    private IEnumerator KateHole()
    {
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "大穴へようこそ。もう上のエリアへは戻れません。", true, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "降りる前に言ってくれないかなぁ……。", false, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "あそこだと、リスポーンするたびに、カボチャタワーに狙撃されますよ。", true, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "設計者を呼べッ！！", false, true);
        yield return SingletonMonoBehaviour<TalkManager>.Instance.PlayTalk();
        yield break;
    }

    /// <summary>
    /// Fixed dialogue like KateHole, with no state change before or after.
    /// </summary>
    private IEnumerator KatePillarHall()
    {
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "さて、今体験版も佳境に入ってまいりました。ここからはトゲ地獄ですよ。", true, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "いやさ、トゲ穴を飛び越える前に言おうよ。", false, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "獅子は我が子を谷底に突き落とすのです。", true, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "流石に、トゲの生えた谷底には突き落とさないでしょ……。", false, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "壁ジャンプで復帰できる穴ですし。", true, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "獅子は壁ジャンプもしない。", false, true);
        yield return SingletonMonoBehaviour<TalkManager>.Instance.PlayTalk();
        yield break;
    }

    /// <summary>
    /// Plays the dialogue and only then sets FLAG_GET_FUU. The flag therefore changes only if
    /// playback lets the routine resume.
    /// </summary>
    private IEnumerator FooHowTo()
    {
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(2, 0, "ヤッホー！！ようやく出られたよ！！", true, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "えっ……アイテム……？", false, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(2, 0, "失礼だねキミ！！女の子をモノ扱いかい！？配布サークルにクレーム入れちゃうぞ！！", true, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "謝るんで勘弁したってください。", false, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(2, 0, "てなわけで、私を入手して以降は、Yボタンを押すとダッシュが使えるようになるよ！！", true, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(2, 0, "あと、気付いてるかもだけど移動中は斬撃の飛距離は伸びる！！ダッシュ中だとさらにドン！！なんてお役立ちアイテム！！", true, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 1, "（自分でアイテム扱いしてる……）", false, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(2, 0, "反省が足りないみたいだね！！キミ一人じゃ、配管工以下の機動力しかないクセに！！", true, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "心の中まで読まないで！！", false, true);
        yield return SingletonMonoBehaviour<TalkManager>.Instance.PlayTalk();
        // After this write, KateFuu takes its else branch on any later trigger.
        SingletonMonoBehaviour<GameDataManager>.Instance.GameFlag[GameDataManager.GameFlagType.FLAG_GET_FUU] = true;
        yield break;
    }

    /// <summary>
    /// Same pattern as FooHowTo: the dialogue runs first, then FLAG_GET_DO is set, which switches
    /// KateDo to its branch with the route hint.
    /// </summary>
    private IEnumerator DoHowTo()
    {
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(3, 0, "ヘイあんちゃん！よく来たね！", true, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "……なんで、妖精はみんな宝箱に入ってるん？", false, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(3, 0, "さて、バカと煙は高い所が好き！！そんなあんちゃんの必須能力は「壁張りつき」だ！", true, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(3, 0, "空中でRボタンを押してる間ローリング！！そのまま壁に衝突すると張りつくよ！！", true, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(2, 0, "こりゃ虫みたいだね！！", true, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 1, "………………。", false, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(3, 0, "Rボタンを離せば壁を蹴ってジャンプ！！ちなみに、壁だけじゃなくて地面でも使えるよ！！", true, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "Yダッシュに比べるとややこしいなぁ……。", false, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(2, 0, "だってこのアクション、操作繁雑で頓挫したプロジェクトの流用だし。", true, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "やめなさい。", false, true);
        yield return SingletonMonoBehaviour<TalkManager>.Instance.PlayTalk();
        SingletonMonoBehaviour<GameDataManager>.Instance.GameFlag[GameDataManager.GameFlagType.FLAG_GET_DO] = true;
        yield break;
    }

    /// <summary>
    /// Sells an item for 100 gold, only while FLAG_GET_KONBU is false. The gold check at queue time
    /// picks which dialogue plays, and the purchase itself is applied after playback. Once the flag
    /// is set, a different exchange plays and gold is left alone.
    /// </summary>
    private IEnumerator ShopKonbu()
    {
        if(!SingletonMonoBehaviour<GameDataManager>.Instance.GameFlag[GameDataManager.GameFlagType.FLAG_GET_KONBU])
        {
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(4, 0, "いらっしゃいませ！！ゆりかごから、ICBM（大陸間弾道ミサイル）まで、何でもそろう「トリラビッツ商会」でございます！！", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "味噌汁の具材ある？", false, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(4, 0, "それでしたら、こちらの利尻昆布など出汁に最適！！価格は一括で金100！！ご購入されますか？", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "じゃあ、それひとつちょうだい。", false, true);
            // This check only chooses the lines; it does not charge. The charge happens below,
            // after the dialogue.
            if(SingletonMonoBehaviour<GameDataManager>.Instance.Gold >= 100)
            {
                SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "はい、金100。", false, true);
                SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(4, 0, "まいど、ご贔屓に！！", true, true);
            }
            else
            {

                SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "あ……、足りない…………。", false, true);
                SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(4, 0, "ンだよ！！これっぽっちも払えねぇのかよ！！貧乏人は粟でも食ってな！！", true, true);
                SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "ひでぇ……。", false, true);

            }
            yield return SingletonMonoBehaviour<TalkManager>.Instance.PlayTalk();
            // Gold is read again after playback instead of reusing the earlier test, and the flag
            // and deduction happen together only here. For example, Gold 150 gives FLAG_GET_KONBU
            // true and Gold 50. Gold 99 leaves both unchanged, so the next visit offers the item
            // again.
            if(SingletonMonoBehaviour<GameDataManager>.Instance.Gold >= 100)
            {
                SingletonMonoBehaviour<GameDataManager>.Instance.GameFlag[GameDataManager.GameFlagType.FLAG_GET_KONBU] = true;
                // AddGold with a negative amount is how the price is taken. Here it is the same
                // 100 the condition just checked.
                SingletonMonoBehaviour<GameDataManager>.Instance.AddGold(-100);
            }
        }
        else
        {
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(4, 0, "ところでお客様、いい妖精持ってますねェ……。", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(3, 0, "ひィッ！？", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "いや、この子らは売る気はないよ。", false, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(3, 0, "あんちゃん、めっちゃいい男やん……。", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "ギミック的にクリアできなくなるだろうしね。", false, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(3, 0, "薄情者ッ！！", true, true);
            yield return SingletonMonoBehaviour<TalkManager>.Instance.PlayTalk();
        }
        yield break;
    }

    /// <summary>
    /// Same structure as ShopKonbu, with a price of 300 and FLAG_GET_NEGI.
    /// </summary>
    private IEnumerator ShopNegi()
    {
        if(!SingletonMonoBehaviour<GameDataManager>.Instance.GameFlag[GameDataManager.GameFlagType.FLAG_GET_NEGI])
        {
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(4, 0, "いらっしゃいませ。生活雑貨から武器防具までまで、何でもそろう「トリラビッツ商会」でございます。", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 1, "（今度は落ち着いた人だ……。）", false, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "味噌汁の材料探してるんだけど、ある？", false, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(4, 0, "それでしたら、こちらの九条ネギなどいかがでしょう。価格は一括で金300となります。", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "じゃあ、それひとつちょうだい。", false, true);
            // Only selects the dialogue; the purchase is applied after PlayTalk.
            if(SingletonMonoBehaviour<GameDataManager>.Instance.Gold >= 300)
            {
                SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "はい、金300。", false, true);
                SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(4, 0, "まいど、ありがとうございます。", true, true);
            }
            else
            {
                SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "あ……、足りない…………。", false, true);
                SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(4, 0, "合わせてぶぶ漬けなどいかがでしょう？", true, true);
                SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(2, 0, "わぁい！！ありがとう！！", true, true);
                SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "……これは「帰れ」って言われてんだよ。", false, true);
            }
            yield return SingletonMonoBehaviour<TalkManager>.Instance.PlayTalk();
            // This is the recheck after playback. For example, Gold 300 gives FLAG_GET_NEGI true
            // and Gold 0, while Gold 299 changes nothing.
            if(SingletonMonoBehaviour<GameDataManager>.Instance.Gold >= 300)
            {
                SingletonMonoBehaviour<GameDataManager>.Instance.GameFlag[GameDataManager.GameFlagType.FLAG_GET_NEGI] = true;
                SingletonMonoBehaviour<GameDataManager>.Instance.AddGold(-300);
            }
        }
        else
        {
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(2, 0, "ところでさ、ウサギさんたちはどうやってこんなとこに店を出してんのさ？", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(4, 0, "トリラビッツ商会は商業の神と契約してましてね。人の踏み入ったダンジョンならば、好きな場所に店が出せるのです。", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(2, 0, "おっ、それっぽい設定！！縦穴のウサギさんもそうなの？", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(4, 0, "……彼は販売成績が伸び悩んでましてね、今月のノルマを達成しなくては、クビになるらしいです。", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "世知辛いなぁ……。", false, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(4, 0, "具体的には、商業の神への生贄になります。", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(2, 0, "あっ……、なるほど、クビってそういう……。", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "転職サイトに登録した方がいいと思う。", false, true);
            yield return SingletonMonoBehaviour<TalkManager>.Instance.PlayTalk();
        }
        yield break;

    }

    /// <summary>
    /// Queues an opening, then one of four branches chosen by the two purchase flags, then a shared
    /// closing. After playback it stops the music and requests the title scene.
    /// </summary>
    private IEnumerator EndingTalk()
    {
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "おめでとうございます！ここがゴールです！", true, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "清々しいほどに、プレイさせる気の無い地形だな！！", false, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "では、貴方の獲得した具材は……", true, true);

        // The four conditions cover both-false, both-true and the two mixed cases, so exactly one
        // branch runs for any combination of FLAG_GET_KONBU and FLAG_GET_NEGI.
        if(!SingletonMonoBehaviour<GameDataManager>.Instance.GameFlag[GameDataManager.GameFlagType.FLAG_GET_KONBU]
            && !SingletonMonoBehaviour<GameDataManager>.Instance.GameFlag[GameDataManager.GameFlagType.FLAG_GET_NEGI])
        {

            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "……何も買ってこないとは、ここまでくると逆に割り切りが気持ちいいですね。", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "お金が足りなかったとか、引き返せない場所まで進んじゃったとかさぁ……。", false, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "感想やご意見は、Webサイトの公式メールフォームからどうぞ。", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "ユーザーに文句言わせる前にテストプレイしっかりやろうよ！！", false, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(2, 0, "不幸の手紙ー！！", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(3, 0, "振り込め詐欺ー！！", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "やめんか！！", false, true);
        }
        else if(SingletonMonoBehaviour<GameDataManager>.Instance.GameFlag[GameDataManager.GameFlagType.FLAG_GET_KONBU]
           && SingletonMonoBehaviour<GameDataManager>.Instance.GameFlag[GameDataManager.GameFlagType.FLAG_GET_NEGI])
        {
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "昆布と、", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "ネギも買ってきてますね。", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "お疲れ様です。これであったまる物でも作りますか。", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "肉のない鍋ぐらいしか作れないよ。", false, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(2, 0, "スキヤキー！！", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "いや、無理。", false, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(3, 0, "焼肉ー！！", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "……肉が無いって言ってるだろ。", false, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "寿司とかどうですか？", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "食べたい外食になってるじゃんッ！！", false, true);
        }
        else if(SingletonMonoBehaviour<GameDataManager>.Instance.GameFlag[GameDataManager.GameFlagType.FLAG_GET_KONBU]
           && !SingletonMonoBehaviour<GameDataManager>.Instance.GameFlag[GameDataManager.GameFlagType.FLAG_GET_NEGI])
        {
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "昆布と、", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "……だけですね。細切りにすれば口さみしい時にも。", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "キヨスクとかで売ってる奴かな。", false, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "おしゃぶり昆布ですね。大の大人がおしゃぶりするというのも、いかがなものでしょう。", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(2, 0, "ガキー！！", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(3, 0, "幼児プレイー！！", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "……ネギ買わなかっただけで、この言われよう！！", false, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "ネギはすぐ下のショップで買えますよ。", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "あんな切り立った場所で、どうやって小遣い稼ぎしろって言うんだ。", false, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "こう、画面切り替えで敵を復活させて……", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "そもそも買い物なんだから、現地調達じゃなく充分な費用は持たせようよ！！", false, true);

        }
        else if(!SingletonMonoBehaviour<GameDataManager>.Instance.GameFlag[GameDataManager.GameFlagType.FLAG_GET_KONBU]
           && SingletonMonoBehaviour<GameDataManager>.Instance.GameFlag[GameDataManager.GameFlagType.FLAG_GET_NEGI])
        {
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "ネギと、", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "……だけですね。風邪気味なら良さそうですね。", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "首に巻くの？", false, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "あるいは、おしりに……", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "……キャー　エッチー（棒読み）", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 1, "………………。", false, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(2, 0, "エロー！！", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(3, 0, "スケベー！！", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "……昆布買わなかっただけで、この言われよう！！", false, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "ちなみに、昆布は壁を登ってく場所のショップで買えますよ。", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "その後、大穴に落ちるから上へ登れないじゃん。", false, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "味噌汁版の完成版ではステージが循環構造になるので、もう一度頑張りましょう。", true, true);
            SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "買い忘れは二周する前提なのか……。", false, true);
        }
        // Queued after whichever branch ran, so every ending shares these closing lines.
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "……はい、とりあえず、ここまでがプレイの一区切りです。", true, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "味噌汁版の続きは2016年1月のデジゲー博をお待ち頂ければと思います。", true, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "ひと月で本当に全領域完成するの？", false, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "保証はしかねます。", true, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 1, "………………。", false, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "ちなみに、味噌汁版は最終的にネット公開を予定しています。", true, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "なので、いち早くプレイしたい、当サークルの活動を応援したい、バグ見つけて晒してやるぜ、といったスタンスの方に、手に取っていただければと思います。", true, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "ユーザーを選ぶようなことを……。", false, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "認識に齟齬が生まれるとお互いに悲しいですからね。あくまでも「趣味活動の成果物」として楽しんで頂ければ幸いです。", true, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(2, 0, "また、誠に申し訳ない話ではありますが、作者の私生活によってはデジゲー博での更新が行えない可能性もあります。", true, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(3, 0, "あくまで趣味としての活動のため、そういった不確定事項に左右される点は、事前にご了承頂ければ幸いです。", true, true);

        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "えっ……、キミら、そういう言葉遣いできたの？", false, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(2, 0, "えー？", true, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(3, 0, "わかんなーい！！", true, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 1, "………………。", false, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "それでは皆さま、また逢う日まで。", true, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(1, 0, "ごきげんよう。", true, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(2, 0, "ごきげんよう。", true, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(3, 0, "ごきげんよう。", true, true);
        SingletonMonoBehaviour<TalkManager>.Instance.AddTalk(0, 0, "今後も頑張って参りますので、引き続きご愛顧のほどをよろしくお願いします。", false, true);
        // All of the lines above play in one PlayTalk call. Nothing after this runs until the
        // coroutine resumes.
        yield return SingletonMonoBehaviour<TalkManager>.Instance.PlayTalk();
        // The music stops and the title scene is requested only after the dialogue. Control then
        // returns to PlayEventWithCommon, which still calls UnPause and clears IsPlayingEvent.
        SingletonMonoBehaviour<BGMManager>.Instance.Stop();
        SingletonMonoBehaviour<SceneManager>.Instance.ChangeScene(SceneManager.SceneType.SCENE_TITLE);
        yield break;
    }

    /// <summary>
    /// Wraps every event in the same sequence: set the busy flag, wait, pause, run the routine,
    /// unpause, clear the flag. The event type must have keys in both DIC_DELAY and eventTable.
    /// </summary>
    public IEnumerator PlayEventWithCommon(GameEventType eventType)
    {
        // Set before the delay, so IsPlayingEvent already reads true while the scene is still
        // running during the wait.
        IsPlayingEvent = true;
        // WaitForSeconds follows scaled time, so the pause comes after the per-type delay in game
        // time.
        yield return new WaitForSeconds(DIC_DELAY[eventType]);
        SingletonMonoBehaviour<SceneManager>.Instance.Pause();
        // The eventTable indexer throws for EVENT_NONE, which has no entry; PlayEvent filters it
        // out before this point.
        EventRoutineDelegate erd = (EventRoutineDelegate)this.eventTable[eventType];
        // The routine runs as a nested coroutine on this MonoBehaviour. Yielding its Coroutine
        // keeps the code below from running until the routine, with its own nested yields, has
        // ended.
        yield return base.StartCoroutine(erd());
        // UnPause and the flag reset follow the routine's end, even when the routine itself
        // changed scene or called Pause again.
        SingletonMonoBehaviour<SceneManager>.Instance.UnPause();
        IsPlayingEvent = false;
    }

    /// <summary>
    /// Entry point for triggering an event. It returns the started Coroutine so callers can yield
    /// on it until the whole event ends.
    /// </summary>
    public Coroutine PlayEvent(GameEventType eventType)
    {
        // This runs before the type check, so it happens for EVENT_NONE as well.
        SingletonMonoBehaviour<GameDataManager>.Instance.Player.InitializeCoroutines();
        // Any value not above zero, whether EVENT_NONE or a negative value cast to the enum, skips
        // the event.
        if(eventType > GameEventType.EVENT_NONE)
        {
            return base.StartCoroutine(this.PlayEventWithCommon(eventType));
        }
        // Null here means no event ran. A caller that yields on null waits only one frame.
        return null;

    }

    /// <summary>
    /// Starts the real-time wait on this manager and returns its Coroutine, so callers can yield on
    /// it.
    /// </summary>
    public Coroutine WaitForSecondRealTime(float sec)
    {
        return StartCoroutine(WaitSecondRoutine(sec));
    }

    /// <summary>
    /// Waits sec seconds of unscaled time, checking once per frame. For example, with sec 0.5 and a
    /// start time of 10.0, it ends on the first frame where realtimeSinceStartup is 10.5 or more.
    /// For sec 0 or less the loop test fails at once and the routine ends without yielding a frame.
    /// </summary>
    private IEnumerator WaitSecondRoutine(float sec)
    {
        // realtimeSinceStartup is not affected by Time.timeScale, unlike the WaitForSeconds used
        // in PlayEventWithCommon.
        float startTime = Time.realtimeSinceStartup;
        while(Time.realtimeSinceStartup - startTime < sec)
        {
            yield return null;
        }
        yield break;
    }
}

// The rules and branches that the jobs rest on, related cases grouped.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

/// <summary>
/// Each case checks one rule on the shared game, most of them through NewGame and the Play helpers.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// Short names for the two shop events that the shop test plays.
    /// </summary>
    const GameEventManager.GameEventType KONBU = GameEventManager.GameEventType.EVENT_SHOP_KONBU;
    const GameEventManager.GameEventType NEGI = GameEventManager.GameEventType.EVENT_SHOP_NEGI;

    [Fact]
    public void ShopsSellOnlyForTheirPriceThenTalkOfOtherThings()
    {
        NewGame();
        Data.Gold = 99;
        // PlayEvent returns the lines that were shown. At 99 gold against a price of 100, nothing
        // is sold and gold and flag are unchanged.
        Assert.Contains("あ……、足りない…………。", PlayEvent(KONBU));
        Assert.Equal(99, Data.Gold);
        Assert.False(Flag(GameDataManager.GameFlagType.FLAG_GET_KONBU));
        Data.Gold = 100;
        // Exactly 100 buys the item, leaving 0.
        Assert.Contains("はい、金100。", PlayEvent(KONBU));
        Assert.Equal(0, Data.Gold);
        Assert.True(Flag(GameDataManager.GameFlagType.FLAG_GET_KONBU));
        Data.Gold = 500;
        // Once the item is owned, the shop opens with a different line and takes nothing, even
        // with 500 gold.
        Assert.Equal("ところでお客様、いい妖精持ってますねェ……。", PlayEvent(KONBU).First());
        Assert.Equal(500, Data.Gold);

        Data.Gold = 299;
        // This shop's price is 300: 299 is refused, and 320 buys it, leaving 20.
        Assert.Contains("合わせてぶぶ漬けなどいかがでしょう？", PlayEvent(NEGI));
        Assert.Equal(299, Data.Gold);
        Data.Gold = 320;
        Assert.Contains("はい、金300。", PlayEvent(NEGI));
        Assert.Equal(20, Data.Gold);
        Assert.True(Flag(GameDataManager.GameFlagType.FLAG_GET_NEGI));
        Assert.Equal("ところでさ、ウサギさんたちはどうやってこんなとこに店を出してんのさ？", PlayEvent(NEGI).First());
        Assert.Equal(20, Data.Gold);
    }

    [Theory]
    [InlineData(false, false, "……何も買ってこないとは、ここまでくると逆に割り切りが気持ちいいですね。")]
    [InlineData(true, true, "ネギも買ってきてますね。")]
    [InlineData(true, false, "……だけですね。細切りにすれば口さみしい時にも。")]
    [InlineData(false, true, "……だけですね。風邪気味なら良さそうですね。")]
    public void EndingTalksOfWhatWasBought(bool konbu, bool negi, string line)
    {
        NewGame();
        Data.GameFlag[GameDataManager.GameFlagType.FLAG_GET_KONBU] = konbu;
        Data.GameFlag[GameDataManager.GameFlagType.FLAG_GET_NEGI] = negi;
        // The ending is started directly, and its talk is awaited by its first character within
        // 200 frames.
        Events.PlayEvent(GameEventManager.GameEventType.EVENT_KATE_ED);
        Until(() => Talk.StartsWith("お"), 200);
        List<string> lines = SkipTalk();
        Assert.Contains(line, lines);
        // Single over the four possible lines means each pair of flags shows its own line and none
        // of the others.
        Assert.Single(new[]
        {
            "……何も買ってこないとは、ここまでくると逆に割り切りが気持ちいいですね。", "ネギも買ってきてますね。",
            "……だけですね。細切りにすれば口さみしい時にも。", "……だけですね。風邪気味なら良さそうですね。"
        }, l => lines.Contains(l));
        // Once the ending is over, the title has returned.
        Assert.Equal(SceneManager.SceneType.SCENE_TITLE, Scenes.CurrectScene);
    }

    [Fact]
    public void DeathsRefillLifeHalveGoldAndRespawnAtTheLastCheckpoint()
    {
        NewGame();
        Data.Gold = 7;
        // Damage equal to the current life kills exactly.
        Hero.Damage(Data.Life, false);
        Assert.True(Until(() => Events.IsPlayingEvent && Talk.StartsWith("い"), 400));
        Assert.Contains("いやぁ……、どこかの青いロボットみたいに死にましたね……", SkipTalk());
        // 7 becomes 4 here and 5 becomes 2 below, so 3.5 rounds up to 4 but 2.5 rounds down to 2;
        // the asserts fix both results.
        Assert.Equal(4, Data.Gold);

        GoToArea(1);
        PutHero(9, 19, false);
        // Talking at cell (9,19) of area 1 while facing left records the checkpoint used for the
        // next death.
        Frames(3, "Vertical=1");
        Frames(3);
        SkipTalk();
        Data.Gold = 5;
        Data.Life = 1;
        PutHero(20, 19);
        Hero.Damage(1, false);
        Assert.True(Until(() => Events.IsPlayingEvent && Talk.StartsWith("ま"), 400));
        Assert.Contains("まあなんていうか……、がんばってくださいね。", SkipTalk());
        Assert.Equal(2, Data.Gold);
        Assert.Equal(6, Data.Life);
        Assert.Equal(1, Stage.CurAreaID);
        // The hero respawns at the checkpoint: area 1, x = 8 chips less 0.72, with full life.
        Assert.Equal(8 * GameHost.CHIP - 0.72f, Hero.transform.position.x, 3);
    }

    [Fact]
    public void AnAreaPlaysItsArrivalEventOnlyWhenItsFlagMatches()
    {
        NewGame();
        GoToArea(1);
        GoToArea(0);
        // Going from area 1 back to area 0 plays nothing while the opening flag is set.
        Assert.False(Events.IsPlayingEvent);
        Data.GameFlag[GameDataManager.GameFlagType.FLAG_KATE_OP_TALK] = false;
        GoToArea(1);
        // Once the flag is cleared, area 1 still plays nothing, while area 0 replays the opening
        // talk.
        Assert.False(Events.IsPlayingEvent);
        GoToArea(0);
        Assert.True(Events.IsPlayingEvent);
        Assert.Contains("と、言うわけで……", SkipTalk());
    }

    [Fact]
    public void SetStageIgnoresAPendingDuplicateButQueuesAnotherArea()
    {
        NewGame();
        Stage.SetStage(1);
        // A second request for the area already pending makes no second change; 120 extra frames
        // later the hero is still at the area 1 entry, column 5.
        Stage.SetStage(1);
        Frames(2);
        Until(() => !Stage.IsChangingStage, 300);
        Frames(120);
        Assert.Equal(1, Stage.CurAreaID);
        Assert.Equal(5 * GameHost.CHIP, Hero.transform.position.x, 3);

        Stage.SetStage(2);
        // A request for a different area is queued: area 2 is reached first, then area 0.
        Stage.SetStage(0);
        Assert.True(Until(() => Stage.CurAreaID == 2, 300));
        Assert.True(Until(() => Stage.CurAreaID == 0, 300));
    }

    [Fact]
    public void SlashesChainUpToThreeThenTheComboStartsOver()
    {
        NewGame();
        Animator anim = Hero.GetComponent<Animator>();
        Press("Attack");
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("SlashA"));
        Press("Attack");
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("SlashB"));
        Press("Attack");
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("SlashC"));
        // A fourth press stays on SlashC and adds no attack object, so there are still three.
        Press("Attack");
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("SlashC"));
        Assert.Equal(3, Live<AttackObject>("AttackManager").Count);
        Frames(45);
        Assert.False(anim.GetCurrentAnimatorStateInfo(0).IsName("SlashC"));
        // After 45 idle frames the combo has ended, and the next press starts again at SlashA.
        Press("Attack");
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("SlashA"));
    }

    [Fact]
    public void TheGoldCounterShowsDigitsWithoutLeadingZeros()
    {
        NewGame();
        // Pairs the last character of each Gold line's path (the slot) with the last character of
        // its sprite name (the digit), so "NumberSprite4 image ui_num_0" gives "4:0".
        string[] Shown(int gold)
        {
            Data.Gold = gold;
            Frames(1);
            return Engine.Dump().Where(l => l.StartsWith("MainCanvas/Gold/")).Select(l => l.Split(' ')[0].Last() + ":" + l.Split(' ')[2].Last()).ToArray();
        }
        Assert.Equal(new[] { "4:0" }, Shown(0));
        Assert.Equal(new[] { "4:7" }, Shown(7));
        // Digits are right-aligned and end at slot 4: 40 uses slots 3 and 4, and 105 uses slots 2
        // to 4.
        Assert.Equal(new[] { "3:4", "4:0" }, Shown(40));
        Assert.Equal(new[] { "2:1", "3:0", "4:5" }, Shown(105));
        // There are only five slots, so 123456 shows its last five digits and the leading 1 is
        // dropped.
        Assert.Equal(new[] { "0:2", "1:3", "2:4", "3:5", "4:6" }, Shown(123456));
    }

    [Fact]
    public void TileLayersMergeSolidChipsIntoBoxes()
    {
        NewGame();
        BoxCollider2D[] boxes = GameObject.Find("StageManager/TileMapStage").GetComponents<BoxCollider2D>();
        string[] found = boxes.Select(b => string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:0.##}x{1:0.##}@{2:0.##},{3:0.##}",
            b.size.x / GameHost.CHIP, b.size.y / GameHost.CHIP, b.offset.x / GameHost.CHIP, -b.offset.y / GameHost.CHIP)).ToArray();
        // The order matters: each box is compared with the expected one at the same position in
        // the list.
        Assert.Equal(new[] { "48x1@23.5,0", "1x19@0,10", "1x19@47,10", "5x1@35,13", "1x6@40,16.5", "39x4@20,17.5", "6x4@43.5,17.5" }, found);
        Assert.All(boxes, b => Assert.False(b.usedByEffector));
        // Area 0 has no boxes on the gimmick layer; area 1 has two, and both are used by an
        // effector, unlike the solid boxes.
        Assert.Empty(GameObject.Find("StageManager/TileMapStageGimick").GetComponents<BoxCollider2D>());
        GoToArea(1);
        BoxCollider2D[] floors = GameObject.Find("StageManager/TileMapStageGimick").GetComponents<BoxCollider2D>();
        Assert.Equal(2, floors.Length);
        Assert.All(floors, b => Assert.True(b.usedByEffector));
    }

    [Fact]
    public void EventCellsBecomeSpawnersAndEntryPoints()
    {
        NewGame();
        Transform root = GameObject.Find("StageManager/SpawnObjectRoot").transform;
        // Area 0's event cells produce 12 spawned children.
        Assert.Equal(12, root.childCount);
        EnemySpawner walker = root.Find("WalkingPampkinSpawner(Clone)").GetComponent<EnemySpawner>();
        Assert.Equal(EnemyManager.EnemyType.ENEMY_WALKING_PAMPKIN, walker.m_EnemyType);
        Assert.Equal(24 * GameHost.CHIP, walker.transform.position.x);
        // The walking pumpkin spawner sits at column 24 and faces left.
        Assert.False(walker.DirRight);
        PlayerAppearManager appear = SingletonMonoBehaviour<PlayerAppearManager>.Instance;
        Assert.Equal(new Vector2(3 * GameHost.CHIP, -15 * GameHost.CHIP), appear.GetPoint(0));
        Assert.Equal(new Vector2(43 * GameHost.CHIP, -15 * GameHost.CHIP), appear.GetPoint(1));
        // An entry index with no point gives Vector2.zero.
        Assert.Equal(Vector2.zero, appear.GetPoint(5));
    }

    [Fact]
    public void SoundsPlayOnceAFrameAndFortyAtMostWhileTheSourceIsBusy()
    {
        NewGame();
        SoundManager sound = SingletonMonoBehaviour<SoundManager>.Instance;
        int accepted = 0;
        for (int frame = 0; frame < 4; frame++)
        {
            // Every effect is tried once each frame for four frames, and 40 are accepted in all.
            for (int id = 0; id < (int)SoundManager.AudioSE.AUDIO_MAX; id++)
                if (sound.Play((SoundManager.AudioSE)id) != null) accepted++;
            Frames(1);
        }
        Assert.Equal(40, accepted);
        Frames(40);
        // After 40 idle frames, another effect is accepted.
        Assert.NotNull(sound.Play(SoundManager.AudioSE.AUDIO_SWING));
    }

    [Fact]
    public void PauseWorksOnlyInTheGameScene()
    {
        NewGame();
        Frames(1, "Pause");
        Frames(1, "Vertical=-1");
        Frames(1, "Attack");
        Frames(2);
        // Pause is held back at the title here, and it changes nothing.
        Frames(2, "Pause");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(SingletonMonoBehaviour<PauseManager>.Instance.IsGamePause);
        Assert.DoesNotContain("Pause image", Dump());
    }

    [Fact]
    public void TheHeroLandsOnBoxesAndOneWayFloorsAndJumpsWithinTheGraceWindow()
    {
        NewGame();
        PutHero(17, 12);
        Frames(40);
        Assert.True(Hero.IsOnTheGround);
        // Dropped at cell (17,12), the hero lands on the surface whose top is row 15, raised by
        // 0.12 + 0.2.
        Assert.Equal(-15 * GameHost.CHIP + 0.12f + 0.2f, Hero.transform.position.y, 3);

        Rigidbody2D body = Hero.GetComponent<Rigidbody2D>();
        // Enemies are damaged first so that nothing knocks the hero off the ledge.
        foreach (EnemyObject enemy in Live<EnemyObject>("EnemyManager")) enemy.Damage();
        PutHero(40, 13);
        Assert.True(Until(() => !Hero.IsOnTheGround, 60, "Horizontal=1"));
        // A jump within three frames of walking off the ledge still launches the hero upward,
        // faster than 3.
        Frames(3, "Jump", "Horizontal=1");
        Assert.True(body.velocity.y > 3f);
        Frames(6);
        PutHero(40, 13);
        Assert.True(Until(() => !Hero.IsOnTheGround, 60, "Horizontal=1"));
        Frames(8, "Horizontal=1");
        // Eight frames past the edge, the same input gives no jump, and the hero keeps falling.
        Frames(3, "Jump", "Horizontal=1");
        Assert.True(body.velocity.y < 0f);

        GoToArea(1);
        PutHero(7, 19);
        // In area 1, jumping from cell (7,19) ends on the one-way floor at row 17.
        Frames(20, "Jump");
        Frames(60);
        Assert.True(Hero.IsOnTheGround);
        Assert.Equal(-17 * GameHost.CHIP + 0.12f + 0.2f, Hero.transform.position.y, 3);
    }

    [Fact]
    public void AnOpenedBoxNeverComesBack()
    {
        NewGame();
        PutHero(14, 15);
        Press("Attack");
        Frames(30);
        Assert.Single(Live<GimickObject>("GimickManager"));
        // Damaging the opened box again gives no more gold; the count stays at 10.
        Live<GimickObject>("GimickManager")[0].Damage();
        Assert.Equal(10, Live<NormalItem>("ItemManager/Root_ItemGold").Count);
        PutHero(45, 15);
        Frames(5);
        Assert.Empty(Live<GimickObject>("GimickManager"));
        // Leaving for column 45 and coming back to column 3 neither brings the box back nor leaves
        // any gold.
        PutHero(3, 15);
        Frames(5);
        Assert.Empty(Live<GimickObject>("GimickManager"));
        Assert.Empty(Live<NormalItem>("ItemManager/Root_ItemGold"));
    }
}

// One test a job of the game, each reached the way a player reaches it, or by putting the hero
// where the job starts.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

/// <summary>
/// Each fact begins with NewGame, which brings the one shared game back to the title and starts a
/// run from there. The tests therefore rely on whatever state the game is in when they begin, and
/// they run one at a time.
/// </summary>
public class GameplayTests
{
    [Fact]
    public void TitleMenuFollowsVerticalAndStarts()
    {
        NewGame();
        Frames(2);
        // Pause, then down to the second pause item, then Attack, leaves the game for the title
        // two frames later.
        Frames(1, "Pause");
        Frames(1, "Vertical=-1");
        Frames(1, "Attack");
        Frames(2);
        Assert.Equal(SceneManager.SceneType.SCENE_TITLE, Scenes.CurrectScene);
        // Down moves the title cursor from Start to End; the chosen item turns white, the other
        // gray, and the cursor takes the chosen item's height.
        Frames(1, "Vertical=-1");
        Text start = GameObject.Find("SceneTitle/TitleCanvas/Title/Menu/TextStart").GetComponent<Text>();
        Text end = GameObject.Find("SceneTitle/TitleCanvas/Title/Menu/TextEnd").GetComponent<Text>();
        Transform cursor = GameObject.Find("SceneTitle/TitleCanvas/Title/Menu/Cursor").transform;
        Assert.Equal(Color.white, end.color);
        Assert.Equal(Color.gray, start.color);
        Assert.Equal(end.transform.position.y, cursor.position.y);
        Frames(1, "Vertical=1");
        Assert.Equal(Color.white, start.color);
        Assert.Equal(start.transform.position.y, cursor.position.y);
        // Confirming Start loads the main level and unloads the title within a single frame.
        Frames(1, "Attack");
        Frames(1);
        Assert.Contains("SceneMain", Engine.LoadedLevels);
        Assert.DoesNotContain("SceneTitle", Engine.LoadedLevels);
    }

    [Fact]
    public void TitleEndQuits()
    {
        NewGame();
        Frames(1, "Pause");
        // The same route back to the title as above; this time End is chosen instead of Start.
        Frames(1, "Vertical=-1");
        Frames(1, "Attack");
        Frames(2);
        Frames(1, "Vertical=-1");
        Frames(1, "Attack");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void NewGameBuildsAreaZeroAndPlaysTheOpening()
    {
        // With false, the opening event keeps playing, so the start of a new run can be checked
        // before any talk is skipped.
        NewGame(false);
        Assert.Equal(0, Stage.CurAreaID);
        // The vectors are compared through ToString, so the check holds only at the precision that
        // formatting prints.
        Assert.Equal(new Vector3(0.72f, -3.52f, 0).ToString(), Hero.transform.position.ToString());
        string screen = Dump();
        // Three heart gauges, each filled to 1, mean a new run begins with full life.
        Assert.Equal(3, screen.Split('\n').Count(l => l.Contains("HeartGauge(Clone)/Gauge image heart_fill fill 1")));
        Assert.Contains("MainCanvas/Gold/NumberSprite4 image ui_num_0", screen);
        Assert.Contains("EventObjectManager/Root_ActorKateStart/ActorKateStart(Clone) sprite kate", screen);
        Assert.DoesNotContain("MainCanvas/FadeOut", screen);
        Assert.True(Events.IsPlayingEvent);
        // The stage music is absent during the opening talk and appears as looping only once the
        // talk has been skipped.
        Assert.DoesNotContain("audio Stage1", screen);
        SkipTalk();
        Assert.Contains("audio Stage1 (loop)", Dump());

        // Up held at cell (4,15) starts an event; sixty more frames bring its talk to the line
        // checked here.
        PutHero(4, 15);
        Frames(2, "Vertical=1");
        Frames(3);
        Assert.True(Events.IsPlayingEvent);
        Frames(60);
        Assert.Equal("ちなみに、具材が全部そろわないってことは……", Talk);
        SkipTalk();
        Assert.False(Events.IsPlayingEvent);
    }

    [Fact]
    public void TalkWindowTypesCompletesAndAdvancesWhilePaused()
    {
        NewGame(false);
        // Six frames into the opening, the line is still being typed, so its length lies strictly
        // between zero and the full line.
        Frames(6, "Horizontal=1");
        Vector3 heroAt = Hero.transform.position;
        Assert.Equal("魔術師の少女", Speaker);
        Assert.True(Talk.Length > 0 && Talk.Length < "と、言うわけで……".Length);
        // While talk is shown, timeScale is 0, so the world stands still.
        Assert.Equal(0f, Time.timeScale);
        // The first Attack completes the typed line; twenty frames of held Horizontal then leave
        // it unchanged, because only Attack advances the talk.
        Frames(1, "Attack");
        Frames(1, "Horizontal=1");
        Assert.Equal("と、言うわけで……", Talk);
        Frames(20, "Horizontal=1");
        Assert.Equal("と、言うわけで……", Talk);
        Frames(1, "Attack");
        Frames(4);
        // StartsWith takes the expected prefix first, so this checks that the shown text is the
        // start of the full line while that line is still being typed.
        Assert.StartsWith(Talk, "『コミケット89体験版』です。");
        // The hero has not moved, even though Horizontal was held through the talk.
        Assert.Equal(heroAt, Hero.transform.position);
        Assert.Contains("TalkManager/TalkWindow/TalkBalloon/Text text", Dump());
        SkipTalk();
        // Once the talk is over, time runs again and the talk window is gone from the dump.
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("TalkWindow", Dump());
    }

    [Fact]
    public void WalkRunJumpFacingAndFriction()
    {
        NewGame();
        Rigidbody2D body = Hero.GetComponent<Rigidbody2D>();
        float x = Hero.transform.position.x;
        Frames(40, "Horizontal=1");
        Assert.True(Hero.transform.position.x > x + 0.4f);
        // Walking speed is 1.0 units per second to two decimals (see Speed: the distance moved
        // over 0.1 s, divided by 0.1).
        Assert.Equal(1.0f, Speed("Horizontal=1"), 2);
        // A localScale.x of -1 is facing right and +1 is facing left; it flips on the first frames
        // of input in the new direction.
        Assert.Equal(-1f, Hero.transform.localScale.x);
        Frames(10);
        // Ten frames after the input is released, friction has brought the x velocity to zero.
        Assert.Equal(0f, body.velocity.x, 2);
        Frames(12, "Horizontal=-1");
        Assert.Equal(1f, Hero.transform.localScale.x);
        Frames(20);

        float ground = Hero.transform.position.y;
        // A one-frame press must peak more than 0.3 above the ground, and twenty frames of held
        // Jump must peak a further 0.2 above that.
        float tapped = Peak(() => Press("Jump"));
        float held = Peak(() => Frames(20, "Jump"));
        Assert.True(tapped > ground + 0.3f);
        Assert.True(held > tapped + 0.2f);
        Assert.True(Hero.IsOnTheGround);
        // After both jumps the hero lands back at the starting height, to three decimals.
        Assert.Equal(ground, Hero.transform.position.y, 3);
    }

    /// <summary>Ground speed over five physics steps.</summary>
    static float Speed(params string[] held)
    {
        // Six frames at 1/60 s are 0.1 s; for example, moving 0.1 units in that time gives 1.0.
        float x = Hero.transform.position.x;
        Frames(6, held);
        return (Hero.transform.position.x - x) / 0.1f;
    }

    /// <summary>
    /// Records the highest y seen at the start and before each of the 90 frames after the jump
    /// action, that is, 1.5 s of rise and fall.
    /// </summary>
    static float Peak(System.Action jump)
    {
        float top = Hero.transform.position.y;
        jump();
        for (int i = 0; i < 90; i++)
        {
            top = Mathf.Max(top, Hero.transform.position.y);
            Frames(1);
        }
        return top;
    }

    [Fact]
    public void DashOnceFuuIsFreedRollAndWallKickOnceDoIs()
    {
        NewGame();
        Rigidbody2D body = Hero.GetComponent<Rigidbody2D>();
        Frames(40, "Horizontal=1", "Dush");
        // Without FLAG_GET_FUU, holding Dush leaves the speed at the walking 1.0.
        Assert.Equal(1.0f, Speed("Horizontal=1", "Dush"), 2);
        Frames(20);
        Data.GameFlag[GameDataManager.GameFlagType.FLAG_GET_FUU] = true;
        Frames(30, "Horizontal=-1", "Dush");
        // With the flag set, dashing doubles the speed to 2.0; it is negative because the hero is
        // moving left.
        Assert.Equal(-2.0f, Speed("Horizontal=-1", "Dush"), 2);
        Frames(30, "Horizontal=1");
        Frames(20);

        // Without FLAG_GET_DO, Rolling does nothing visible and the hero stays on the ground.
        Frames(10, "Rolling");
        Frames(3);
        Assert.True(Hero.IsOnTheGround);
        Data.GameFlag[GameDataManager.GameFlagType.FLAG_GET_DO] = true;
        Frames(10, "Rolling");
        // With the flag, ten frames of Rolling leave the x velocity at zero; three frames later
        // the hero moves at 3.0 and upward faster than 1.
        Assert.Equal(0f, body.velocity.x);
        Frames(3);
        Assert.Equal(3.0f, body.velocity.x, 2);
        Assert.True(body.velocity.y > 1f);
        Frames(60);

        GoToArea(1);
        PutHero(52, 19);
        // Cell (52,19) of area 1: a jump to the right should end with the hero held on a surface,
        // which shows as gravityScale 0 while right and Rolling are held.
        Frames(4, "Jump", "Horizontal=1");
        Assert.True(Until(() => body.gravityScale == 0, 60, "Horizontal=1", "Rolling"));
        Frames(5, "Horizontal=1", "Rolling");
        // While the hero is held there, it slides down at exactly 1.15 units per second.
        Assert.Equal(-1.15f, body.velocity.y, 2);
        // Letting go of Rolling while right is held throws the hero left, faster than 2.5, and
        // upward, faster than 2.
        Frames(3, "Horizontal=1");
        Assert.True(body.velocity.x < -2.5f);
        Assert.True(body.velocity.y > 2f);
    }

    [Fact]
    public void SlashComboHurtsEnemiesAndOpensBoxes()
    {
        NewGame();
        // Each Press lands in a physics step, so three presses two frames apart give three
        // slashes, each with its own attack object.
        Press("Attack");
        Frames(2);
        Press("Attack");
        Frames(2);
        Press("Attack");
        Assert.Equal(3, Live<AttackObject>("AttackManager").Count);
        Assert.Contains("audio Swing", Dump());
        Assert.NotEmpty(Live<GameEffectObject>("EffectManager"));
        Frames(40);
        // Forty frames are enough for every slash object to return to its pool.
        Assert.Empty(Live<AttackObject>("AttackManager"));
        // A press held on into a frame without a physics step still slashes.
        while (StepAfterNext()) Frames(1);
        // Holding Attack for three frames makes one slash, not one per frame.
        Frames(3, "Attack");
        Frames(1);
        Assert.Single(Live<AttackObject>("AttackManager"));
        Frames(40);
        // A slash to the left keeps the vertical part of its velocity.
        SingletonMonoBehaviour<AttackManager>.Instance.CreateAtk(AttackManager.AttackType.ATK_WIND_SLASH, Hero.transform.position, new Vector3(-3f, 1f, 0), true);
        // Single also checks that the slash created just above is the only one alive.
        Transform thrown = Live<AttackObject>("AttackManager").Single().transform;
        Vector3 from = thrown.position;
        Frames(6);
        Assert.True(thrown.position.x < from.x && thrown.position.y > from.y);

        // A slash at cell (14,15) opens a box, which scatters ten gold items.
        PutHero(14, 15);
        Press("Attack");
        Frames(30);
        Assert.Equal(10, Live<NormalItem>("ItemManager/Root_ItemGold").Count);

        PutHero(21, 15);
        // One slash removes the enemy found at cell (21,15).
        Assert.Single(Live<JumpingEnemy>("EnemyManager"));
        Press("Attack");
        Frames(30);
        Assert.Empty(Live<JumpingEnemy>("EnemyManager"));
    }

    [Fact]
    public void EnemiesAppearInViewHideOutOfItShootAndDrop()
    {
        NewGame();
        GoToArea(1);
        // Enemies stay pooled until the hero is near: none at first, one at cell (29,19), and none
        // again once the hero is back at (5,19).
        Assert.Empty(Live<JumpingEnemy>("EnemyManager/Root_JumpPampkin"));
        PutHero(29, 19);
        Frames(5);
        Assert.Single(Live<JumpingEnemy>("EnemyManager/Root_JumpPampkin"));
        PutHero(5, 19);
        Frames(5);
        Assert.Empty(Live<JumpingEnemy>("EnemyManager/Root_JumpPampkin"));

        PutHero(37, 19);
        // At cell (37,19) a bullet appears within 200 frames with its shot sound, and it costs
        // life within another 200.
        Assert.True(Until(() => Live<BulletEnemy>("EnemyManager/Root_Bullet").Count > 0, 200));
        Assert.Contains("audio EnemyShot", Dump());
        Assert.True(Until(() => Data.Life < 6, 200));

        PutHero(28, 19);
        // The pumpkin may take a few frames to appear, so the result of Until is not asserted
        // here.
        Until(() => Live<JumpingEnemy>("EnemyManager/Root_JumpPampkin").Count == 1, 10);
        JumpingEnemy pumpkin = Live<JumpingEnemy>("EnemyManager/Root_JumpPampkin")[0];
        pumpkin.Damage();
        Frames(2);
        Assert.False(pumpkin.gameObject.activeSelf);
        // Concat counts gold and heart drops together, so exactly one drop of either kind is
        // required.
        Assert.Single(Live<NormalItem>("ItemManager/Root_ItemGold").Concat(Live<NormalItem>("ItemManager/Root_ItemHeart")));
    }

    [Fact]
    public void ContactDamageKnocksBackBlinksAndCostsLife()
    {
        NewGame();
        PutHero(22, 15);
        // Touching the enemy near cell (22,15) costs exactly one point of life, from 6 to 5.
        Assert.True(Until(() => Data.Life < 6, 200));
        Assert.Equal(5, Data.Life);
        Frames(1);
        // The hero faces right, so knockback pushes it left with a negative x velocity.
        Assert.True(Hero.GetComponent<Rigidbody2D>().velocity.x < 0);
        Assert.True(Until(() => !Hero.GetComponent<SpriteRenderer>().enabled, 20));
        string[] hearts = Dump().Split('\n').Where(l => l.Contains("/Gauge image")).ToArray();
        Assert.EndsWith("fill 1", hearts[0]);
        Assert.EndsWith("fill 1", hearts[1]);
        // Each heart holds two points of life: 5 = 2 + 2 + 1 gives fills of 1, 1 and 0.5.
        Assert.EndsWith("fill 0.5", hearts[2]);
        // Once 150 frames have passed, the blinking is over and the sprite is shown again.
        Frames(150);
        Assert.True(Hero.GetComponent<SpriteRenderer>().enabled);
    }

    [Fact]
    public void PickupsAddGoldAndLifeAndDroppedOnesVanish()
    {
        NewGame();
        Data.Life = 5;
        PutHero(8, 15);
        // Walking right from cell (8,15) picks up the placed gold and a heart: gold 0 becomes 30,
        // and life goes back up to its full 6.
        Frames(70, "Horizontal=1");
        Assert.Equal(30, Data.Gold);
        Assert.Equal(6, Data.Life);
        Assert.Empty(Live<NormalItem>("ItemManager/Root_PutItemGold"));

        // A dropped coin far behind the hero is never touched, so it only times out.
        GameObject coin = SingletonMonoBehaviour<ItemManager>.Instance.CreateItem(ItemManager.ItemType.ITEM_GOLD, new Vector3(0.5f, -3.0f, 0));
        Frames(250);
        Assert.True(coin.activeSelf);
        // The coin first blinks, with its renderer off, and then deactivates; the gold stays at
        // 30.
        Assert.True(Until(() => !coin.GetComponent<SpriteRenderer>().enabled, 30));
        Assert.True(Until(() => !coin.activeSelf, 60));
        Assert.Equal(30, Data.Gold);
    }

    [Fact]
    public void FairyBoxesPlayTheirTalkAndGrantAbilities()
    {
        NewGame();
        GoToArea(1);
        PutHero(9, 13);
        Press("Attack");
        // Slashing the box at cell (9,13) of area 1 starts an event within 60 frames.
        Assert.True(Until(() => Events.IsPlayingEvent, 60));
        Frames(20);
        Assert.Equal("風の妖精\"フゥ\"", Speaker);
        // The ability flag is set only when the talk ends, not when the box opens.
        Assert.False(Flag(GameDataManager.GameFlagType.FLAG_GET_FUU));
        SkipTalk();
        Assert.True(Flag(GameDataManager.GameFlagType.FLAG_GET_FUU));
        Frames(60);
        string screen = Dump();
        Assert.Contains("MainCanvas/HaveItem/Foo image", screen);
        Assert.DoesNotContain("MainCanvas/HaveItem/Do image", screen);
        // The freed fairy shows on the HUD and follows the hero, staying within 0.6 units of it.
        Assert.Contains("PlayerAppearManager/Fuu sprite fairy_fuu", screen);
        Assert.Contains("Root_FairyParticle/FairyParticle(Clone) sprite", screen);
        Transform fuu = GameObject.Find("PlayerAppearManager/Fuu").transform;
        Assert.True((fuu.position - Hero.transform.position).magnitude < 0.6f);

        PutHero(19, 19);
        Press("Attack");
        Assert.True(Until(() => Events.IsPlayingEvent, 60));
        SkipTalk();
        // The second box, at cell (19,19), grants DO and adds its icon.
        Assert.True(Flag(GameDataManager.GameFlagType.FLAG_GET_DO));
        Assert.Contains("MainCanvas/HaveItem/Do image", Dump());
    }

    [Fact]
    public void TalkingCharactersShowAnIconTalkOnUpAndSetTheCheckpoint()
    {
        NewGame();
        GoToArea(1);
        // Placed facing left (false); the talk icon is hidden and Up does nothing while the hero
        // is at cell (13,19).
        PutHero(13, 19, false);
        SpriteRenderer icon = GameObject.Find("EventObjectManager/Root_ActorKateFuu/ActorKateFuu(Clone)/TalkIcon").GetComponent<SpriteRenderer>();
        Assert.False(icon.enabled);
        Frames(3, "Vertical=1");
        Frames(3);
        Assert.False(Events.IsPlayingEvent);
        PutHero(10, 19, false);
        // At cell (10,19) the icon shows, and Up starts the talk.
        Assert.True(icon.enabled);
        Frames(3, "Vertical=1");
        Frames(30);
        Assert.True(Events.IsPlayingEvent);
        Assert.StartsWith(Talk, "この上には『超ヤバいお役立ちアイテム』がある、らしいです。");
        SkipTalk();
        // Finishing this talk makes area 1 the respawn area, at x = 8 chips less 0.72.
        Assert.Equal(1, Data.RespawnArea);
        Assert.Equal(8 * GameHost.CHIP - 0.72f, Data.RespawnPosition.x, 3);
    }

    [Fact]
    public void ShopSellsWhenTheGoldIsThere()
    {
        NewGame();
        GoToArea(1);
        // 150 gold against a price of 100; after the talk, 50 is left and the item flag and HUD
        // icon are both set.
        Data.Gold = 150;
        Assert.DoesNotContain("MainCanvas/HaveItem/Konbu image", Dump());
        PutHero(25, 19);
        Frames(3, "Vertical=1");
        Frames(3);
        Assert.True(Events.IsPlayingEvent);
        SkipTalk();
        Assert.Equal(50, Data.Gold);
        Assert.True(Flag(GameDataManager.GameFlagType.FLAG_GET_KONBU));
        Assert.Contains("MainCanvas/HaveItem/Konbu image", Dump());
    }

    [Fact]
    public void AreaExitsFadeAndBuildTheNextArea()
    {
        NewGame();
        PutHero(43, 15);
        // Walking right from cell (43,15) reaches the exit within 90 frames.
        Assert.True(Until(() => Stage.IsChangingStage, 90, "Horizontal=1"));
        Frames(10);
        Assert.Contains("MainCanvas/FadeOut image", Dump());
        // During the change a fade image covers the screen and time is stopped.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Until(() => !Stage.IsChangingStage, 200));
        Assert.Equal(1, Stage.CurAreaID);
        // Arrival puts the hero at cell (5,19) of area 1, raised by 0.08, and sets the camera zone
        // to the new area's bounds.
        Assert.Equal(new Vector3(5 * GameHost.CHIP, -19 * GameHost.CHIP + 0.08f, 0).ToString(), Hero.transform.position.ToString());
        Vector4 zone = GameObject.Find("StageManager/GameView").GetComponent<CameraFollowFT>().CameraZone[0];
        Assert.Equal(new Vector4(1.5f, -21.5f, 58.5f, -2.5f), zone);
        Assert.False(Events.IsPlayingEvent);
        Assert.DoesNotContain("MainCanvas/FadeOut image", Dump());
        Assert.Contains("Root_ActorKateFuu/ActorKateFuu(Clone)", Dump());

        // Walking back left returns the hero to area 0 at column 43, where the exit was taken.
        Assert.True(Until(() => Stage.IsChangingStage, 120, "Horizontal=-1"));
        Assert.True(Until(() => !Stage.IsChangingStage, 200));
        Assert.Equal(0, Stage.CurAreaID);
        Assert.Equal(43 * GameHost.CHIP, Hero.transform.position.x, 3);
    }

    [Fact]
    public void HazardsKillAtOnce()
    {
        NewGame();
        GoToArea(1);
        GoToArea(2);
        PutHero(40, 13);
        // At cell (40,13) of area 2, life drops to zero within 60 frames, so a single touch kills.
        Assert.True(Until(() => Data.Life == 0, 60));
        Assert.False(Hero.gameObject.activeSelf);
    }

    [Fact]
    public void DeathRespawnsAtTheCheckpointWithFullLifeAndHalfTheGold()
    {
        NewGame();
        Data.Gold = 7;
        PutHero(20, 15);
        // Damage of 10 takes more than the life there is, yet life stops at 0.
        Hero.Damage(10, false);
        Assert.Equal(0, Data.Life);
        Frames(2);
        Assert.False(Hero.gameObject.activeSelf);
        // Death hides the hero and scatters 16 fragments, which move more than 0.05 away from
        // where it died within ten frames.
        Assert.Equal(16, Live<GameEffectObject>("EffectManager/Root_DeadFragment").Count);
        Frames(10);
        Assert.All(Live<GameEffectObject>("EffectManager/Root_DeadFragment"), f => Assert.True((f.transform.position - Hero.transform.position).magnitude > 0.05f));
        Assert.DoesNotContain("audio Stage1", Dump());
        // The respawn talk begins with this character; by then the hero is back at the starting
        // position with full life.
        Assert.True(Until(() => Talk.StartsWith("い"), 400));
        Assert.True(Hero.gameObject.activeSelf);
        Assert.Equal(new Vector3(0.72f, -3.52f, 0).ToString(), Hero.transform.position.ToString());
        Assert.Equal(6, Data.Life);
        // Gold 7 becomes 4 on death.
        Assert.Equal(4, Data.Gold);
        SkipTalk();
        Assert.Contains("audio Stage1 (loop)", Dump());
        Assert.True(Flag(GameDataManager.GameFlagType.FLAG_ALREADY_DEAD));
        // An area set without a fade is where the next death respawns.
        Stage.SetStage(1, false);
        // The result of Until is not asserted; the next death is what shows that area 1 was
        // recorded.
        Until(() => !Stage.IsChangingStage, 300);
        Hero.Damage(10, false);
        // This death shows a different talk and keeps the hero in area 1.
        Assert.True(Until(() => Talk.StartsWith("ま"), 400));
        Assert.Equal(1, Stage.CurAreaID);
    }

    [Fact]
    public void PauseMenuPausesContinuesAndReturnsToTheTitle()
    {
        NewGame();
        // Holding Pause for two frames leaves the game paused: time stops and the pause image with
        // its Continue item appears.
        Frames(2, "Pause");
        Assert.Equal(0f, Time.timeScale);
        string screen = Dump();
        Assert.Contains("SceneManager/CommonCanvas/Pause image pause_back", screen);
        Assert.Contains("Pause/Menu/TextContinue text \"Continue\" colour (1, 1, 1, 1)", screen);
        Vector3 heroAt = Hero.transform.position;
        // Horizontal held while paused does not move the hero.
        Frames(10, "Horizontal=1");
        Assert.Equal(heroAt, Hero.transform.position);
        // Attack on Continue closes the menu and restores timeScale 1.
        Frames(1, "Attack");
        Frames(1);
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("Pause image", Dump());

        Frames(1, "Pause");
        Frames(1, "Vertical=-1");
        // Down moves to Title, which turns white; confirming it returns to the title with time
        // running and the stage music stopped.
        Assert.Contains("Pause/Menu/TextTitle text \"Title\" colour (1, 1, 1, 1)", Dump());
        Frames(1, "Attack");
        Frames(2);
        Assert.Equal(SceneManager.SceneType.SCENE_TITLE, Scenes.CurrectScene);
        Assert.Equal(1f, Time.timeScale);
        Assert.DoesNotContain("audio Stage1", Dump());
    }

    [Fact]
    public void TheGoalPlaysTheEndingThenTheTitleReturns()
    {
        NewGame();
        GoToArea(1);
        GoToArea(2);
        GoToArea(3);
        Assert.Equal(3, Stage.CurAreaID);
        // Arriving at area 3 starts the ending event at once.
        Assert.True(Events.IsPlayingEvent);
        Assert.True(Until(() => Talk.StartsWith("お"), 300));
        SkipTalk();
        // Two frames after the ending talk, the title level replaces the main level.
        Frames(2);
        Assert.Equal(SceneManager.SceneType.SCENE_TITLE, Scenes.CurrectScene);
        Assert.Contains("SceneTitle", Engine.LoadedLevels);
        Assert.DoesNotContain("SceneMain", Engine.LoadedLevels);
    }

    [Fact]
    public void HudFpsCameraFollowAndTilesAroundTheCamera()
    {
        NewGame();
        Frames(60);
        string screen = Dump();
        // After 60 frames the FPS counter shows 6 then 0.
        Assert.Contains("SceneManager/CommonCanvas/FPS/NumberSprite0 image ui_num_6", screen);
        Assert.Contains("SceneManager/CommonCanvas/FPS/NumberSprite1 image ui_num_0", screen);
        Data.Gold = 120;
        Frames(1);
        screen = Dump();
        Assert.Contains("Gold/NumberSprite2 image ui_num_1", screen);
        Assert.Contains("Gold/NumberSprite3 image ui_num_2", screen);
        // Gold 120 fills digit slots 2 to 4, and slot 1 has no image, so no leading zero is drawn.
        Assert.DoesNotContain("Gold/NumberSprite1 image", screen);

        Transform view = GameObject.Find("StageManager/GameView").transform;
        // At the start the camera sits at x 3.44.
        Assert.Equal(3.44f, view.position.x, 2);
        PutHero(20, 15);
        Frames(2);
        // At cell (20,15) the camera follows the hero's x.
        Assert.Equal(Hero.transform.position.x, view.position.x, 2);
        PutHero(45, 15);
        Frames(2);
        // At cell (45,15) the camera stops at 46 chips less 3.2 instead of following the hero.
        Assert.Equal(46 * GameHost.CHIP - 3.2f, view.position.x, 2);

        Transform chips = GameObject.Find("StageManager/TileMapStage/MapChipContainer").transform;
        Frames(2);
        // A precision of 0 compares to whole units, so the chip mesh sits within rounding of the
        // camera x less 3.2.
        Assert.Equal(view.position.x - 3.2f, chips.position.x, 0);
        Mesh mesh = chips.GetComponent<MeshFilter>().mesh;
        // The rebuilt mesh has both a zero UV and UVs with a positive y.
        Assert.Contains(mesh.uv, uv => uv.y > 0);
        Assert.Contains(mesh.uv, uv => uv.x == 0 && uv.y == 0);
    }

    [Fact]
    public void SoundsPlayWithinTheirLimitsAndTheMusicLoops()
    {
        NewGame();
        SoundManager sound = SingletonMonoBehaviour<SoundManager>.Instance;
        Assert.NotNull(sound.Play(SoundManager.AudioSE.AUDIO_JUMP));
        // The same effect played twice in one frame is refused the second time with null, while a
        // different effect is still accepted.
        Assert.Null(sound.Play(SoundManager.AudioSE.AUDIO_JUMP));
        Assert.NotNull(sound.Play(SoundManager.AudioSE.AUDIO_DAMAGE));
        Frames(1);
        // On the next frame the same effect is accepted again.
        Assert.NotNull(sound.Play(SoundManager.AudioSE.AUDIO_JUMP));
        // A second SoundManager can still play once its first frame has run.
        GameObject second = new GameObject("SecondSound", typeof(SoundManager));
        Frames(1);
        Assert.NotNull(second.GetComponent<SoundManager>().Play(SoundManager.AudioSE.AUDIO_SLASH));
        Object.Destroy(second);
        Assert.True(Until(() => Dump().Contains("audio Walk"), 40, "Horizontal=1"));
        // 70 * 60 frames are 70 seconds at 60 frames a second; the music is still reported as
        // looping.
        Frames(70 * 60);
        Assert.Contains("audio Stage1 (loop)", Dump());
    }

    [Fact]
    public void SmallComponents()
    {
        NewGame();
        // Checks the view camera's size to three decimals, the UI camera's size and the screen
        // texture's point filtering.
        Assert.Equal(3.6f, GameObject.Find("ViewCamera").GetComponent<Camera>().orthographicSize, 3);
        Assert.Equal(22f, GameObject.Find("UICamera").GetComponent<Camera>().orthographicSize);
        Assert.Equal(FilterMode.Point, GameObject.Find("Screen").GetComponent<RawImage>().texture.filterMode);

        Slider slider = GameObject.Find("Slider").GetComponent<Slider>();
        SlideBack back = slider.GetComponent<SlideBack>();
        back.Push();
        slider.value = 2.4f;
        Frames(10);
        // The Slider clamps to its own range, so 2.4 staying put means the range allows it; after
        // Push, ten frames leave it alone.
        Assert.Equal(2.4f, slider.value);
        back.Pull();
        Frames(3);
        // After Pull, the slider is back at 0 within three frames.
        Assert.Equal(0f, slider.value);

        GameObject smoke = SingletonMonoBehaviour<EffectManager>.Instance.CreateEffect(EffectManager.EffectType.EFFECT_SMOKE, Vector3.zero, true, true);
        // The arguments given here make the smoke mirrored (scale x of -1); it animates and then
        // deactivates within 16 frames.
        Assert.Equal(-1f, smoke.transform.localScale.x);
        Frames(4);
        Assert.Equal("smoke_1", smoke.GetComponent<SpriteRenderer>().sprite.name);
        Frames(12);
        Assert.False(smoke.activeSelf);

        Data.GameFlag[GameDataManager.GameFlagType.FLAG_GET_FUU] = true;
        Frames(40, "Horizontal=1", "Dush");
        // With FUU, dashing leaves blur copies behind; their green fades over three frames, and
        // within twenty they are gone.
        BlurEffectObject blur = Live<BlurEffectObject>("EffectManager")[0];
        Color before = blur.GetComponent<SpriteRenderer>().color;
        Frames(3, "Horizontal=1", "Dush");
        Assert.True(blur.GetComponent<SpriteRenderer>().color.g < before.g);
        Frames(20);
        Assert.False(blur.gameObject.activeSelf);
    }
}

// One test a job of the game, each reached the way a player reaches it, or by putting the hero
// where the job starts.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;

public class JobTests
{
    [Fact]
    public void Job01_TitleMenuFollowsVerticalAndStarts()
    {
        NewGame();
        Frames(2);
        Frames(1, "Pause");
        Frames(1, "Vertical=-1");
        Frames(1, "Attack");
        Frames(2);
        Assert.Equal(SceneManager.SceneType.SCENE_TITLE, Scenes.CurrectScene);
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
        Frames(1, "Attack");
        Frames(1);
        Assert.Contains("SceneMain", Engine.LoadedLevels);
        Assert.DoesNotContain("SceneTitle", Engine.LoadedLevels);
    }

    [Fact]
    public void Job01_EndQuits()
    {
        NewGame();
        Frames(1, "Pause");
        Frames(1, "Vertical=-1");
        Frames(1, "Attack");
        Frames(2);
        Frames(1, "Vertical=-1");
        Assert.False(Engine.QuitRequested);
        Frames(1, "Attack");
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void Job02_NewGameBuildsAreaZeroAndPlaysTheOpening()
    {
        NewGame(false);
        Assert.Equal(0, Stage.CurAreaID);
        Assert.Equal(new Vector3(0.72f, -3.52f, 0).ToString(), Hero.transform.position.ToString());
        string screen = Dump();
        Assert.Equal(3, screen.Split('\n').Count(l => l.Contains("HeartGauge(Clone)/Gauge image heart_fill fill 1")));
        Assert.Contains("MainCanvas/Gold/NumberSprite4 image ui_num_0", screen);
        Assert.Contains("EventObjectManager/Root_ActorKateStart/ActorKateStart(Clone) sprite kate", screen);
        Assert.DoesNotContain("MainCanvas/FadeOut", screen);
        Assert.True(Events.IsPlayingEvent);
        Assert.DoesNotContain("audio Stage1", screen);
        SkipTalk();
        Assert.Contains("audio Stage1 (loop)", Dump());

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
    public void Job03_TalkWindowTypesCompletesAndAdvancesWhilePaused()
    {
        NewGame(false);
        Frames(6, "Horizontal=1");
        Vector3 heroAt = Hero.transform.position;
        Assert.Equal("魔術師の少女", GameObject.Find("TalkManager/TalkWindow/NamePlate/Text").GetComponent<Text>().text);
        Assert.True(Talk.Length > 0 && Talk.Length < "と、言うわけで……".Length);
        Assert.Equal(0f, Time.timeScale);
        Frames(1, "Attack");
        Frames(1, "Horizontal=1");
        Assert.Equal("と、言うわけで……", Talk);
        Frames(20, "Horizontal=1");
        Assert.Equal("と、言うわけで……", Talk);
        Frames(1, "Attack");
        Frames(4);
        Assert.StartsWith(Talk, "『コミケット89体験版』です。");
        Assert.Equal(heroAt, Hero.transform.position);
        SkipTalk();
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void Job04_WalkRunJumpFacingAndFriction()
    {
        NewGame();
        Rigidbody2D body = Hero.GetComponent<Rigidbody2D>();
        float x = Hero.transform.position.x;
        Frames(40, "Horizontal=1");
        Assert.True(Hero.transform.position.x > x + 0.4f);
        Assert.Equal(1.0f, body.velocity.x, 2);
        Assert.Equal(-1f, Hero.transform.localScale.x);
        Frames(10);
        Assert.Equal(0f, body.velocity.x, 2);
        Frames(12, "Horizontal=-1");
        Assert.Equal(1f, Hero.transform.localScale.x);
        Frames(20);

        float ground = Hero.transform.position.y;
        float tapped = Peak(() => Press("Jump"));
        float held = Peak(() => Frames(20, "Jump"));
        Assert.True(tapped > ground + 0.3f);
        Assert.True(held > tapped + 0.2f);
        Assert.True(Hero.IsOnTheGround);
        Assert.Equal(ground, Hero.transform.position.y, 3);
    }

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
    public void Job05_DashOnceFuuIsFreedRollAndWallKickOnceDoIs()
    {
        NewGame();
        Rigidbody2D body = Hero.GetComponent<Rigidbody2D>();
        Frames(40, "Horizontal=1", "Dush");
        Assert.Equal(1.0f, body.velocity.x, 2);
        Frames(20);
        Data.GameFlag[GameDataManager.GameFlagType.FLAG_GET_FUU] = true;
        Frames(40, "Horizontal=-1", "Dush");
        Assert.Equal(-2.0f, body.velocity.x, 2);
        Frames(30, "Horizontal=1");
        Frames(20);

        Frames(10, "Rolling");
        Frames(3);
        Assert.True(Hero.IsOnTheGround);
        Data.GameFlag[GameDataManager.GameFlagType.FLAG_GET_DO] = true;
        Frames(10, "Rolling");
        Assert.Equal(0f, body.velocity.x);
        Frames(3);
        Assert.Equal(3.0f, body.velocity.x, 2);
        Assert.True(body.velocity.y > 1f);
        Frames(60);

        GoToArea(1);
        PutHero(52, 19);
        Frames(4, "Jump", "Horizontal=1");
        Assert.True(Until(() => body.gravityScale == 0, 60, "Horizontal=1", "Rolling"));
        Frames(5, "Horizontal=1", "Rolling");
        Assert.Equal(-1.15f, body.velocity.y, 2);
        Frames(3, "Horizontal=1");
        Assert.True(body.velocity.x < -2.5f);
        Assert.True(body.velocity.y > 2f);
    }

    [Fact]
    public void Job06_SlashComboHurtsEnemiesAndOpensBoxes()
    {
        NewGame();
        Press("Attack");
        Frames(2);
        Press("Attack");
        Frames(2);
        Press("Attack");
        Assert.Equal(3, Live<AttackObject>("AttackManager").Count);
        Assert.Contains("audio Swing", Dump());
        Assert.NotEmpty(Live<GameEffectObject>("EffectManager"));
        Frames(40);
        Assert.Empty(Live<AttackObject>("AttackManager"));

        PutHero(14, 15);
        Press("Attack");
        Frames(30);
        Assert.Equal(10, Live<NormalItem>("ItemManager/Root_ItemGold").Count);

        PutHero(21, 15);
        Assert.Single(Live<JumpingEnemy>("EnemyManager"));
        Press("Attack");
        Frames(30);
        Assert.Empty(Live<JumpingEnemy>("EnemyManager"));
    }

    [Fact]
    public void Job07_EnemiesAppearInViewHideOutOfItShootAndDrop()
    {
        NewGame();
        GoToArea(1);
        Assert.Empty(Live<JumpingEnemy>("EnemyManager/Root_JumpPampkin"));
        PutHero(29, 19);
        Frames(5);
        Assert.Single(Live<JumpingEnemy>("EnemyManager/Root_JumpPampkin"));
        PutHero(5, 19);
        Frames(5);
        Assert.Empty(Live<JumpingEnemy>("EnemyManager/Root_JumpPampkin"));

        PutHero(37, 19);
        Assert.True(Until(() => Live<BulletEnemy>("EnemyManager/Root_Bullet").Count > 0, 200));
        Assert.Contains("audio EnemyShot", Dump());
        Assert.True(Until(() => Data.Life < 6, 200));

        Hero.GetComponent<SpriteRenderer>();
        PutHero(28, 19);
        Until(() => Live<JumpingEnemy>("EnemyManager/Root_JumpPampkin").Count == 1, 10);
        JumpingEnemy pumpkin = Live<JumpingEnemy>("EnemyManager/Root_JumpPampkin")[0];
        pumpkin.Damage();
        Frames(2);
        Assert.False(pumpkin.gameObject.activeSelf);
        Assert.Single(Live<NormalItem>("ItemManager/Root_ItemGold").Concat(Live<NormalItem>("ItemManager/Root_ItemHeart")));
    }

    [Fact]
    public void Job08_ContactDamageKnocksBackBlinksAndCostsLife()
    {
        NewGame();
        PutHero(22, 15);
        Assert.True(Until(() => Data.Life < 6, 200));
        Assert.Equal(5, Data.Life);
        Frames(1);
        Assert.True(Hero.GetComponent<Rigidbody2D>().velocity.x < 0);
        Assert.True(Until(() => !Hero.GetComponent<SpriteRenderer>().enabled, 20));
        string[] hearts = Dump().Split('\n').Where(l => l.Contains("/Gauge image")).ToArray();
        Assert.EndsWith("fill 1", hearts[0]);
        Assert.EndsWith("fill 1", hearts[1]);
        Assert.EndsWith("fill 0.5", hearts[2]);
        Frames(150);
        Assert.True(Hero.GetComponent<SpriteRenderer>().enabled);
    }
}

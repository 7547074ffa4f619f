// The host program's part of the engine: it stands in for the scenes, prefabs, placeholder art
// and settings that the Unity editor held. Every sprite, texture and clip here is a blank
// placeholder; the scenes hold the objects and components that the scripts look up by name.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class GameHost
{
    /// <summary>
    /// Side length of the square trigger given to every spawner and the solid box given to every
    /// treasure box; e.g. a flyer's MoveTo of 0.48 is two of these.
    /// </summary>
    public const float CHIP = 0.24f;
    /// <summary>
    /// The first loop in Boot passes positions in this array straight to IgnoreLayerCollision as
    /// layer numbers, while other code looks the same layers up by name, so the order here is the
    /// layer numbering.
    /// </summary>
    static readonly string[] LAYERS = { "Default", "Player", "Map", "EnemyGimick", "Enemy", "Item", "Attack", "Event", "Spawner", "Camera" };
    /// <summary>
    /// Each row lets its first layer collide with every layer after it in that row. Any pair named
    /// in no row stays ignored, including a layer with itself, so Enemy never touches Enemy.
    /// </summary>
    static readonly string[][] COLLIDING =
    {
        new[] { "Player", "Map", "EnemyGimick", "Enemy", "Item", "Event" },
        new[] { "Enemy", "Map", "EnemyGimick", "Attack", "Camera" },
        new[] { "Item", "Map", "EnemyGimick", "Camera" },
        new[] { "EnemyGimick", "Attack", "Camera" },
        new[] { "Event", "Camera" },
        new[] { "Spawner", "Camera" },
    };
    /// <summary>
    /// Each name is registered under "Sounds/" plus the name; Rolling gets a 0.5 second clip and
    /// every other name gets 0.1 seconds.
    /// </summary>
    static readonly string[] SOUNDS = { "Swing", "Slash", "Die", "Rolling", "HeartItem", "ScoreItem", "BoundGold", "Damage", "Walk", "Jump", "EnemyShot", "BulletErace", "Talk", "PlayerDead" };
    /// <summary>
    /// Cache behind Blank(name), so every prefab build that asks for the same sprite name gets the
    /// same Sprite object rather than a new one.
    /// </summary>
    static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();
    /// <summary>
    /// Only Boot reads and sets this flag.
    /// </summary>
    static bool booted;

    /// <summary>Sets the engine up and builds the boot scene, once per process.</summary>
    public static void Boot()
    {
        // A second call returns at once, so layers, assets, prefabs and levels are never
        // registered twice in one process.
        if (booted) return;
        // Set before any work, so a call back into Boot during setup also returns here.
        booted = true;
        Screen.SetResolution(1280, 720, false);
        // A fixed seed of 1 gives every run the same random sequence, so one input script replays
        // the same game each time.
        UnityEngine.Random.InitState(1);
        // Names go to the engine before anything calls NameToLayer on them, here in the COLLIDING
        // loop and in every Obj call that takes a layer.
        Engine.SetLayers(LAYERS);
        // Every pair is turned off first, a layer against itself too, so only pairs that COLLIDING
        // re-enables can collide.
        for (int a = 0; a < LAYERS.Length; a++)
            for (int b = 0; b < LAYERS.Length; b++)
                Physics2D.IgnoreLayerCollision(a, b, true);
        foreach (string[] row in COLLIDING)
            for (int i = 1; i < row.Length; i++)
                Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer(row[0]), LayerMask.NameToLayer(row[i]), false);
        // BuildBoot adds BGMManager, whose Awake loads "Sounds/BGM/Stage1", so assets and prefabs
        // are registered before Engine.Boot runs.
        RegisterAssets();
        RegisterPrefabs();
        // Levels are registered by name together with the method that builds them.
        Engine.RegisterLevel("SceneTitle", BuildTitle);
        Engine.RegisterLevel("SceneMain", BuildMain);
        Engine.Boot(BuildBoot);
    }

    // ---- helpers ----
    static Sprite Blank(string name)
    {
        // Lazily makes a 24×24 sprite per name; the second request for "gold" returns the first
        // one's object.
        if (!sprites.TryGetValue(name, out Sprite s)) sprites[name] = s = new Sprite(name, 24, 24);
        return s;
    }

    /// <summary>
    /// SetParent with false keeps the new object's local transform; a null parent leaves it at the
    /// root. Components are added in the order given.
    /// </summary>
    static GameObject Obj(string name, Transform parent, params Type[] types)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        foreach (Type t in types) go.AddComponent(t);
        return go;
    }

    static GameObject Obj(string name, Transform parent, string layer, params Type[] types)
    {
        GameObject go = Obj(name, parent, types);
        // The layer is set after the components are added, from the name via NameToLayer.
        go.layer = LayerMask.NameToLayer(layer);
        return go;
    }

    static BoxCollider2D Box(GameObject go, float w, float h, bool trigger)
    {
        // Each call adds a new collider, so calling it twice on one object gives a solid box plus
        // a trigger, as Item and EnemyBody do.
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(w, h);
        box.isTrigger = trigger;
        return box;
    }

    static SpriteRenderer Draw(GameObject go, string sprite)
    {
        SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
        sr.sprite = Blank(sprite);
        return sr;
    }

    /// <summary>
    /// Same name as the sprite helper but three arguments: returns a Material whose main texture is
    /// a blank w×h texture, both named alike.
    /// </summary>
    static Material Blank(string name, int w, int h)
    {
        return new Material { name = name, mainTexture = new Texture2D(w, h) { name = name } };
    }

    static Text Label(string name, Transform parent, string text, float y)
    {
        Text t = Obj(name, parent, typeof(Text)).GetComponent<Text>();
        t.text = text;
        // Only the y offset varies; x and z are always 0, so labels stack in a centred column.
        t.transform.localPosition = new Vector3(0, y, 0);
        return t;
    }

    static AnimationClip Clip(string name, float length, bool looping, params (float time, string function, int value)[] events)
    {
        AnimationClip clip = new AnimationClip(name, length, looping);
        // Every tuple becomes one animation event calling the named function with the int at that
        // time; Tower uses this to place Shot and Turn.
        foreach (var e in events) clip.AddEvent(new AnimationEvent { time = e.time, functionName = e.function, intParameter = e.value });
        return clip;
    }

    static SpriteAnimation OneShot(GameObject go, string sprite, int frames, float gap)
    {
        SpriteAnimation anim = go.AddComponent<SpriteAnimation>();
        anim.m_Sprites = new Sprite[frames];
        // Frame sprites are named sprite plus "_" plus index, so ("wind_slash", 6) gives
        // wind_slash_0 through wind_slash_5.
        for (int i = 0; i < frames; i++) anim.m_Sprites[i] = Blank(sprite + "_" + i);
        anim.m_GapTime = gap;
        anim.m_IsLoop = false;
        return anim;
    }

    // ---- assets ----
    static void RegisterAssets()
    {
        // Index i holds the sprite ui_num_i, so the array registered at one path keeps the ten
        // digits in order 0 to 9.
        Sprite[] digits = new Sprite[10];
        for (int i = 0; i < 10; i++) digits[i] = new Sprite("ui_num_" + i, 8, 12);
        Engine.RegisterAsset("Sprites/UI/ui_num", digits);
        foreach (string s in SOUNDS)
            Engine.RegisterAsset("Sounds/" + s, new AudioClip(s, s == "Rolling" ? 0.5f : 0.1f));
        Engine.RegisterAsset("Sounds/BGM/Stage1", new AudioClip("Stage1", 60f));
    }

    static void RegisterPrefabs()
    {
        // spawners, one per path that TilePutManager names
        ItemSpawner("PutGoldSpawner", ItemManager.ItemType.ITEM_PUT_GOLD);
        ItemSpawner("PutHeartSpawner", ItemManager.ItemType.ITEM_PUT_HEART);
        GimickSpawner("TreasureBoxFooSpawner", GimickManager.GimickType.GIMICK_BOX_FOO);
        GimickSpawner("TreasureBoxDoSpawner", GimickManager.GimickType.GIMICK_BOX_DO);
        GimickSpawner("TreasureBoxSpawner", GimickManager.GimickType.GIMICK_BOX_NORMAL);
        GimickSpawner("TreasureBox10Spawner", GimickManager.GimickType.GIMICK_BOX_GOLD_10);
        GimickSpawner("TreasureBox25Spawner", GimickManager.GimickType.GIMICK_BOX_GOLD_25);
        // Position i is cast to EnemyType, so this order has to match the enum from
        // ENEMY_WALKING_PAMPKIN to ENEMY_JUMP_CONE_PAMPKIN; ENEMY_BULLET gets no spawner.
        string[] enemies = { "WalkingPampkin", "FlyingPampkinDown", "FlyingPampkinUp", "TowerPampkinMin", "TowerPampkin", "JumpPampkin", "JumpConePampkin" };
        for (int i = 0; i < enemies.Length; i++)
        {
            // Declared inside the loop body, so each lambda captures its own type; capturing i
            // itself would leave every lambda with its final value.
            EnemyManager.EnemyType type = (EnemyManager.EnemyType)i;
            Spawner("Enemy/" + enemies[i] + "Spawner", go => go.AddComponent<EnemySpawner>().m_EnemyType = type);
        }
        string[] actors = { "ActorKateStartSpawner", "ActorKateFuuSpawner", "ActorKateDoSpawner", "ActorKateHoleSpawner", "ActorKatePillarHallSpawner", "ActorShopKonbuSpawner", "ActorShopNegiSpawner" };
        // Position i becomes EventObjectType i, matching ACTOR_KATE_START through ACTOR_SHOP_NEGI
        // in that order.
        for (int i = 0; i < actors.Length; i++) ActorSpawner("Actor/" + actors[i], (EventObjectManager.EventObjectType)i);
        // AREA_CHANGE_0 + i for i from 0 to 8 covers all nine area-change values, each with the
        // spawner of the same number.
        for (int i = 0; i <= 8; i++) ActorSpawner("AreaChange/AreaChange" + i + "Spawner", EventObjectManager.EventObjectType.AREA_CHANGE_0 + i);
        string[] hazards = { "StageMapStart", "StageMapMid", "StageMapEnd", "StageMapBall" };
        // Offsets from STAGE_MAP_START follow the hazards order: Start, Mid, End, Ball.
        for (int i = 0; i < hazards.Length; i++) ActorSpawner("AreaChange/" + hazards[i], EventObjectManager.EventObjectType.STAGE_MAP_START + i);

        // items: ten gold a coin, one heart (two life points) a heart
        Item("ItemHeart", "heart", NormalItem.ItemType.ITEM_LIFE, 2, 1.5f, 5f);
        Item("ItemGold", "gold", NormalItem.ItemType.ITEM_GOLD, 10, 1.5f, 5f);
        Item("PutItemGold", "gold", NormalItem.ItemType.ITEM_GOLD, 10, 0f, 0f);
        Item("PutItemHeart", "heart", NormalItem.ItemType.ITEM_LIFE, 2, 0f, 0f);

        // Plain boxes hold 3, 10 or 25 gold; the Foo and Do boxes hold none and carry an event
        // instead.
        TreasureBox("TresureBox", 3, GameEventManager.GameEventType.EVENT_NONE);
        TreasureBox("TresureBoxFoo", 0, GameEventManager.GameEventType.EVENT_FOO_FIRST);
        TreasureBox("TresureBoxDo", 0, GameEventManager.GameEventType.EVENT_DO_FIRST);
        TreasureBox("TresureBox_10", 10, GameEventManager.GameEventType.EVENT_NONE);
        TreasureBox("TresureBox_25", 25, GameEventManager.GameEventType.EVENT_NONE);

        // Enemy sets both LifeMax and DropItem to the life given here, so TowerPampkin, with life
        // 3, drops 3.
        Enemy("WalkingPampkin", "pumpkin_walk", 1, go => Jumper(go, 0.6f, 1.0f));
        // Flyers move 0.48 down or up, two CHIP lengths, over the 2.0 cycle Flyer sets.
        Enemy("FlyingPampkinDown", "pumpkin_fly", 1, go => Flyer(go, -0.48f));
        Enemy("FlyingPampkinUp", "pumpkin_fly", 1, go => Flyer(go, 0.48f));
        // The small tower fires one shot per 1.5 second cycle, the full tower three per 3.0
        // seconds.
        Enemy("TowerPampkinMin", "pumpkin_tower_min", 2, go => Tower(go, 1, 1.5f));
        Enemy("TowerPampkin", "pumpkin_tower", 3, go => Tower(go, 3, 3.0f));
        Enemy("JumpPampkin", "pumpkin_jump", 1, go => Jumper(go, 1.0f, 3.0f));
        Enemy("JumpConePampkin", "pumpkin_cone", 2, go => Jumper(go, 1.2f, 3.5f));
        // Built directly rather than through Enemy, so the bullet gets a smaller 0.08 body, no
        // gravity, DropItem 0 and no LifeMax here.
        Engine.RegisterPrefab("Prefabs/Enemies/Bullet", () =>
        {
            GameObject go = EnemyBody("Bullet", "bullet", 0.08f);
            go.GetComponent<Rigidbody2D>().gravityScale = 0;
            BulletEnemy bullet = go.AddComponent<BulletEnemy>();
            bullet.DropItem = 0;
            return go;
        });

        Engine.RegisterPrefab("Prefabs/Attacks/WindSlash", () =>
        {
            // Going by COLLIDING, the Attack layer meets only Enemy and EnemyGimick.
            GameObject go = Obj("WindSlash", null, "Attack");
            Draw(go, "wind_slash");
            OneShot(go, "wind_slash", 6, 0.05f);
            Box(go, 0.24f, 0.3f, true);
            go.AddComponent<AttackObject>();
            return go;
        });

        string[] effects = { "Smoke", "Blur", "DeadFragment", "Muzzle", "BulletHit", "SlashHit", "FairyParticle" };
        foreach (string name in effects)
        {
            string effect = name;
            Engine.RegisterPrefab("Prefabs/Effects/" + effect, () =>
            {
                GameObject go = Obj(effect, null);
                Draw(go, effect.ToLowerInvariant());
                // Blur gets only a BlurEffectObject living 0.25; every other effect gets a
                // one-shot animation of 4 frames, 20 for DeadFragment, and a GameEffectObject.
                if (effect == "Blur") go.AddComponent<BlurEffectObject>().m_LivingTime = 0.25f;
                else
                {
                    // Sprite names are the lowercased effect name, e.g. DeadFragment animates
                    // deadfragment_0 to deadfragment_19.
                    OneShot(go, effect.ToLowerInvariant(), effect == "DeadFragment" ? 20 : 4, 0.05f);
                    go.AddComponent<GameEffectObject>();
                }
                return go;
            });
        }

        (string name, string sprite, GameEventManager.GameEventType ev, bool checkPoint)[] talkers =
        {
            ("ActorKateStart", "kate", GameEventManager.GameEventType.EVENT_KATE_OP, true),
            ("ActorKateFuu", "kate", GameEventManager.GameEventType.EVENT_KATE_1ST, true),
            ("ActorKateDo", "kate", GameEventManager.GameEventType.EVENT_KATE_2ND, true),
            ("ActorKateHole", "kate", GameEventManager.GameEventType.EVENT_KATE_HOLE, true),
            ("ActorKatePillarHall", "kate", GameEventManager.GameEventType.EVENT_KATE_PILLAR_HALL, true),
            ("ActorShopKonbu", "rabbit", GameEventManager.GameEventType.EVENT_SHOP_KONBU, false),
            ("ActorShopNegi", "rabbit", GameEventManager.GameEventType.EVENT_SHOP_NEGI, false),
        };
        // The five Kate actors are flagged as checkpoints and the two shop actors are not.
        foreach (var t in talkers)
        {
            var talker = t;
            Engine.RegisterPrefab("Prefabs/Actors/" + talker.name, () =>
            {
                GameObject go = Obj(talker.name, null, "Event");
                Draw(go, talker.sprite);
                Box(go, 0.24f, 0.4f, true);
                TalkActor actor = go.AddComponent<TalkActor>();
                actor.m_EventType = talker.ev;
                actor.IsCheckPoint = talker.checkPoint;
                // A talk icon child sits 0.32 above the actor with its renderer off when built.
                GameObject icon = Obj("TalkIcon", go.transform);
                icon.transform.localPosition = new Vector3(0, 0.32f, 0);
                Draw(icon, "talk_icon").enabled = false;
                return go;
            });
        }
        for (int i = 0; i <= 8; i++)
        {
            // Copied so each prefab lambda keeps its own number; the for variable i is one
            // variable shared by every iteration.
            int id = i;
            Engine.RegisterPrefab("Prefabs/AreaChange/AreaChange" + id, () =>
            {
                GameObject go = Obj("AreaChange" + id, null, "Event");
                Box(go, 0.24f, 0.48f, true);
                go.AddComponent<AreaChandeEvent>().m_StageID = id;
                return go;
            });
        }
        foreach (string h in hazards)
        {
            string hazard = h;
            Engine.RegisterPrefab("Prefabs/AreaChange/" + hazard, () =>
            {
                GameObject go = Obj(hazard, null, "Event");
                // Only StageMapBall uses the spike_ball sprite; all four hazards carry a 0.2
                // trigger and a DeathEvent.
                Draw(go, hazard == "StageMapBall" ? "spike_ball" : "spike");
                Box(go, 0.2f, 0.2f, true);
                go.AddComponent<DeathEvent>();
                return go;
            });
        }

        Engine.RegisterPrefab("Prefabs/UI/HeartGauge", () =>
        {
            // A frame image with a child image named Gauge carrying the fill sprite.
            GameObject go = Obj("HeartGauge", null, typeof(Image));
            go.GetComponent<Image>().sprite = Blank("heart_frame");
            Obj("Gauge", go.transform, typeof(Image)).GetComponent<Image>().sprite = Blank("heart_fill");
            return go;
        });
    }

    static void Spawner(string path, Action<GameObject> kind)
    {
        Engine.RegisterPrefab("Prefabs/Spawner/" + path, () =>
        {
            // The object takes the last path segment as its name: "Enemy/WalkingPampkinSpawner"
            // gives WalkingPampkinSpawner, and a path with no slash gives the whole path, as
            // LastIndexOf returns -1.
            GameObject go = Obj(path.Substring(path.LastIndexOf('/') + 1), null, "Spawner");
            // The Spawner layer meets only Camera, so this trigger touches only the game camera's
            // box.
            Box(go, CHIP, CHIP, true);
            // kind runs after the collider exists and adds the spawner component with its type.
            kind(go);
            return go;
        });
    }
    static void ItemSpawner(string name, ItemManager.ItemType type) { Spawner(name, go => go.AddComponent<ItemSpawner>().m_ItemType = type); }
    static void GimickSpawner(string name, GimickManager.GimickType type) { Spawner(name, go => go.AddComponent<GimickSpawner>().m_GimickType = type); }
    static void ActorSpawner(string path, EventObjectManager.EventObjectType type) { Spawner(path, go => go.AddComponent<EventActorSpawner>().m_ActorType = type); }

    static void Item(string name, string sprite, NormalItem.ItemType action, int point, float velocity, float living)
    {
        Engine.RegisterPrefab("Prefabs/Items/" + name, () =>
        {
            GameObject go = Obj(name, null, "Item", typeof(Rigidbody2D));
            Draw(go, sprite);
            // A solid 0.12 box plus a 0.16 trigger, which reaches 0.02 past the solid box on each
            // side.
            Box(go, 0.12f, 0.12f, false);
            Box(go, 0.16f, 0.16f, true);
            NormalItem item = go.AddComponent<NormalItem>();
            item.m_ItemActionType = action;
            item.m_Point = point;
            item.MoveVelocity = velocity;
            item.LivingCount = living;
            return go;
        });
    }

    static void TreasureBox(string name, int gold, GameEventManager.GameEventType ev)
    {
        Engine.RegisterPrefab("Prefabs/Gimicks/" + name, () =>
        {
            // EnemyGimick collides with Player, Enemy, Item, Attack and Camera, so this solid box
            // blocks the first three.
            GameObject go = Obj(name, null, "EnemyGimick");
            Draw(go, "treasure_box");
            Box(go, CHIP, CHIP, false);
            GimickObject box = go.AddComponent<GimickObject>();
            box.m_GoldNum = gold;
            box.m_EventType = ev;
            return go;
        });
    }

    static GameObject EnemyBody(string name, string sprite, float size)
    {
        GameObject go = Obj(name, null, "Enemy", typeof(Rigidbody2D));
        Draw(go, sprite);
        // Solid and trigger boxes of the same size, both on the Enemy layer.
        Box(go, size, size, false);
        Box(go, size, size, true);
        return go;
    }

    static void Enemy(string name, string sprite, int life, Func<GameObject, EnemyObject> kind)
    {
        Engine.RegisterPrefab("Prefabs/Enemies/" + name, () =>
        {
            GameObject go = EnemyBody(name, sprite, 0.2f);
            // kind adds the enemy's behaviour component; life is set on whatever it returns.
            EnemyObject enemy = kind(go);
            enemy.LifeMax = life;
            enemy.DropItem = life;
            return go;
        });
    }

    static EnemyObject Jumper(GameObject go, float xVelocity, float jumpVelocity)
    {
        Animator animator = go.AddComponent<Animator>();
        // The jumper's Animator gets a single Idle state with no clip.
        animator.AddState("Idle", null);
        JumpingEnemy jumper = go.AddComponent<JumpingEnemy>();
        jumper.XVelocity = xVelocity;
        jumper.JumpVelocity = jumpVelocity;
        return jumper;
    }

    static EnemyObject Flyer(GameObject go, float moveY)
    {
        // Kinematic, so gravity does not pull the flyer off its path.
        go.GetComponent<Rigidbody2D>().isKinematic = true;
        FloatingEnemy flyer = go.AddComponent<FloatingEnemy>();
        flyer.MoveTo = new Vector3(0, moveY, 0);
        flyer.Cycle = 2.0f;
        return flyer;
    }

    /// <summary>The tower's idle clip fires a burst, then turns round, over and over.</summary>
    static EnemyObject Tower(GameObject go, int burst, float cycle)
    {
        // With TowerPampkin's values, the looping 3.0 second clip calls Shot(3) at 1.5 seconds and
        // Turn at 3.0 seconds.
        go.AddComponent<Animator>().AddState("Idle", Clip("TowerIdle", cycle, true, (cycle / 2, "Shot", burst), (cycle, "Turn", 0)));
        return go.AddComponent<TowerEnemy>();
    }

    // ---- scenes ----
    static void BuildBoot()
    {
        // One object carries the scene, sound, music and common UI managers; the common canvas
        // hangs beneath it.
        GameObject manager = Obj("SceneManager", null, typeof(SceneManager), typeof(SoundManager), typeof(BGMManager), typeof(CommonUIManager));
        GameObject canvas = Obj("CommonCanvas", manager.transform, typeof(RectTransform));
        GameObject fps = Obj("FPS", canvas.transform, typeof(RectTransform), typeof(SpriteCounter));
        fps.transform.localPosition = new Vector3(300, 170, 0);
        GameObject pause = Obj("Pause", canvas.transform, typeof(Image));
        pause.GetComponent<Image>().sprite = Blank("pause_back");
        GameObject menu = Obj("Menu", pause.transform, typeof(RectTransform));
        Obj("Cursor", menu.transform, typeof(Image)).GetComponent<Image>().sprite = Blank("cursor");
        Label("TextContinue", menu.transform, "Continue", 10);
        Label("TextTitle", menu.transform, "Title", -10);
        pause.AddComponent<PauseManager>();

        GameObject view = Obj("ViewCamera", null, typeof(Camera), typeof(ViewCameraSizing));
        Obj("Mesh", view.transform, typeof(MeshRenderer), typeof(MeshFilter));
        GameObject screen = Obj("Screen", null, typeof(RawImage));
        // 640×360 is half of the 1280×720 resolution Boot sets.
        screen.GetComponent<RawImage>().texture = new Texture2D(640, 360) { name = "game_screen" };
        screen.AddComponent<SetScreenFilter>();
        Obj("UICamera", null, typeof(Camera), typeof(CameraSetting), typeof(SetSortingLayer));
        GameObject slider = Obj("Slider", null, typeof(Slider));
        // The slider runs from -10 to 10.
        slider.GetComponent<Slider>().minValue = -10;
        slider.GetComponent<Slider>().maxValue = 10;
        slider.AddComponent<SlideBack>();
    }

    static void BuildTitle()
    {
        GameObject root = Obj("SceneTitle", null);
        // TitleCanvas is made under the root and Title under that, in one nested expression.
        GameObject title = Obj("Title", Obj("TitleCanvas", root.transform, typeof(RectTransform)).transform, typeof(Image));
        title.GetComponent<Image>().sprite = Blank("title_logo");
        GameObject menu = Obj("Menu", title.transform, typeof(RectTransform));
        Obj("Cursor", menu.transform, typeof(Image)).GetComponent<Image>().sprite = Blank("cursor");
        Label("TextStart", menu.transform, "Start", -60);
        Label("TextEnd", menu.transform, "End", -80);
        // SceneCommon is added last, after the whole title tree exists.
        root.AddComponent<SceneCommon>();
    }

    /// <summary>The four areas of the stage, as the StageManager's inspector held them.</summary>
    static StageManager.AreaData[] Areas()
    {
        // Only Area0 and Area3 carry an arrival event; Area0 pairs it with FLAG_KATE_OP_TALK and
        // false, Area3 with FLAG_EVERY_TIME_TRUE and true.
        return new[]
        {
            Area("Area0", 48, 20, GameEventManager.GameEventType.EVENT_KATE_OP, GameDataManager.GameFlagType.FLAG_KATE_OP_TALK, false),
            Area("Area1", 60, 24, GameEventManager.GameEventType.EVENT_NONE, GameDataManager.GameFlagType.FLAG_EVERY_TIME_TRUE, false),
            Area("Area2", 60, 20, GameEventManager.GameEventType.EVENT_NONE, GameDataManager.GameFlagType.FLAG_EVERY_TIME_TRUE, false),
            Area("Area3", 32, 20, GameEventManager.GameEventType.EVENT_KATE_ED, GameDataManager.GameFlagType.FLAG_EVERY_TIME_TRUE, true),
        };
    }

    static StageManager.AreaData Area(string header, int w, int h, GameEventManager.GameEventType ev, GameDataManager.GameFlagType flag, bool whenTrue)
    {
        return new StageManager.AreaData { AreaCsvHeader = header, Width = w, Height = h, ArriveEvent = ev, EventTriggerFlag = flag, StartEventWhenTrue = whenTrue };
    }

    static void BuildMain()
    {
        GameObject player = Obj("PlayerTail", null, "Player", typeof(PlayerCharacter));
        // Tagged Player as well as put on the Player layer.
        player.tag = "Player";
        Draw(player, "tail");
        player.AddComponent<Rigidbody2D>();
        Animator heroAnim = player.AddComponent<Animator>();
        heroAnim.AddState("Neautral", null);
        // Walk calls PlayWalkSound at 0 and 0.2 of its 0.4 second loop, two steps per loop; Run
        // does the same at 0 and 0.15 of 0.3 seconds.
        heroAnim.AddState("Walk", Clip("TailWalk", 0.4f, true, (0f, "PlayWalkSound", 0), (0.2f, "PlayWalkSound", 0)));
        heroAnim.AddState("Run", Clip("TailRun", 0.3f, true, (0f, "PlayWalkSound", 0), (0.15f, "PlayWalkSound", 0)));
        Box(player, 0.16f, 0.4f, false);
        PlayerCharacter hero = player.GetComponent<PlayerCharacter>();
        hero.m_WalkLimit = 1.0f;
        hero.m_RunLimit = 2.0f;
        hero.m_WalkingAccel = 8.0f;
        hero.m_JumpForce = 3.5f;
        // These tints are the same colours the Fuu and Do fairies get in Fairy below.
        hero.m_fooColor = new Color(0.5f, 1f, 0.5f);
        hero.m_doColor = new Color(1f, 0.7f, 0.3f);

        Obj("GameDataManager", null, typeof(GameDataManager));
        foreach (Type t in new[] { typeof(EffectManager), typeof(ItemManager), typeof(AttackManager), typeof(EnemyManager), typeof(EventObjectManager), typeof(GimickManager), typeof(GameEventManager) })
            Obj(t.Name, null, t);

        GameObject talk = Obj("TalkManager", null);
        GameObject window = Obj("TalkWindow", talk.transform, typeof(RectTransform));
        Obj("Text", Obj("NamePlate", window.transform, typeof(RectTransform)).transform, typeof(Text));
        Obj("Text", Obj("TalkBalloon", window.transform, typeof(RectTransform)).transform, typeof(Text));
        // The window starts inactive; the Enter clip turns it on and the Exit clip turns it off.
        window.SetActive(false);
        Animator talkAnim = talk.AddComponent<Animator>();
        // UnscaledTime keeps the talk animations running when Time.timeScale is 0.
        talkAnim.updateMode = AnimatorUpdateMode.UnscaledTime;
        talkAnim.AddState("TalkWindowHidden", null);
        AnimationClip enter = Clip("TalkWindowEnter", 0.2f, false), exit = Clip("TalkWindowExit", 0.2f, false);
        enter.SetActiveOnEnter("TalkWindow", true);
        exit.SetActiveOnEnter("TalkWindow", false);
        talkAnim.AddState("Enter", enter);
        talkAnim.AddState("Exit", exit);
        talk.AddComponent<TalkManager>();

        GameObject appear = Obj("PlayerAppearManager", null, typeof(PlayerAppearManager));
        Fairy(appear.transform, "Fuu", GameDataManager.GameFlagType.FLAG_GET_FUU, new Color(0.5f, 1f, 0.5f));
        Fairy(appear.transform, "Do", GameDataManager.GameFlagType.FLAG_GET_DO, new Color(1f, 0.7f, 0.3f));

        GameObject ui = Obj("MainCanvas", null, typeof(RectTransform));
        GameObject gold = Obj("Gold", ui.transform, typeof(RectTransform));
        gold.transform.localPosition = new Vector3(-282, 130, 0);
        gold.AddComponent<SpriteCounter>().m_Digit = 5;
        GameObject have = Obj("HaveItem", ui.transform, typeof(RectTransform));
        string[] items = { "Foo", "Do", "Konbu", "Negi", "Tofu", "Miso" };
        for (int i = 0; i < items.Length; i++)
        {
            GameObject icon = Obj(items[i], have.transform, typeof(Image));
            icon.GetComponent<Image>().sprite = Blank("have_" + items[i].ToLowerInvariant());
            // Icons sit at x = 200 + i·20, so Foo is at 200 and Miso at 300, all at y 152.
            icon.transform.localPosition = new Vector3(200 + i * 20, 152, 0);
        }
        GameObject fade = Obj("FadeOut", ui.transform, typeof(Image));
        fade.GetComponent<Image>().sprite = Blank("fade_pumpkin");
        Animator fadeAnim = fade.AddComponent<Animator>();
        // Unscaled like the talk window, so fades play when Time.timeScale is 0.
        fadeAnim.updateMode = AnimatorUpdateMode.UnscaledTime;
        fadeAnim.AddState("PampkinCover", null);
        fadeAnim.AddState("PampkinFadeOut", Clip("PampkinFadeOut", 0.5f, false));
        fadeAnim.AddState("PampkinFadeIn", Clip("PampkinFadeIn", 0.5f, false));
        ui.AddComponent<MainUIManager>();

        GameObject stage = Obj("StageManager", null);
        GameObject gameView = Obj("GameView", stage.transform, "Camera", typeof(Camera));
        gameView.tag = "MainCamera";
        Camera camera = gameView.GetComponent<Camera>();
        // A half height of 1.8 shows 3.6 units tall, and 6.4 wide at 16:9.
        camera.orthographicSize = 1.8f;
        Material chips = Blank("map_chips", 240, 240);
        string[] layers = { "TileMapBG", "TileMapBGOverLay", "TileMapStage", "TileMapStageGimick" };
        for (int i = 0; i < layers.Length; i++)
        {
            // Layers 0 and 1 are Default with no colliders; 2 and 3 are Map with colliders;
            // OrderInLayer = i draws them BG first.
            GameObject tiles = Obj(layers[i], stage.transform, i >= 2 ? "Map" : "Default");
            if (i == 3) tiles.AddComponent<PlatformEffector2D>();
            TileMapManager map = tiles.AddComponent<TileMapManager>();
            map.chipMaterial = chips;
            map.GameCamera = camera;
            map.isMakeCollider = i >= 2;
            map.OrderInLayer = i;
        }
        Obj("SpawnObjectRoot", stage.transform, typeof(TilePutManager));
        GameObject back = Obj("BackGround", gameView.transform, typeof(MeshRenderer));
        back.GetComponent<MeshRenderer>().material = Blank("background", 512, 512);
        CameraFollowFT follow = gameView.AddComponent<CameraFollowFT>();
        follow.Target = player;
        gameView.AddComponent<CameraObjectCtrl>();
        // 7.0×4.2 is 0.3 larger than the 6.4×3.6 view on each side; on the Camera layer it meets
        // Enemy, Item, EnemyGimick, Event and Spawner.
        Box(gameView, 7.0f, 4.2f, true);
        // m_Areas is filled last, after tile maps, spawn root and camera exist.
        stage.AddComponent<StageManager>().m_Areas = Areas();
    }

    static void Fairy(Transform parent, string name, GameDataManager.GameFlagType flag, Color color)
    {
        GameObject go = Obj(name, parent);
        // The fairy's renderer starts off; StartFlag names the flag it waits on.
        Draw(go, "fairy_" + name.ToLowerInvariant()).enabled = false;
        PlayerStalkerObject fairy = go.AddComponent<PlayerStalkerObject>();
        fairy.StartFlag = flag;
        fairy.m_Velocity = 3.0f;
        fairy.m_WaveXRange = 0.16f;
        fairy.m_WaveYRange = 0.08f;
        fairy.m_particleColor = color;
    }
}

// Drives the game as the input script does: the host's boot scene, levels and prefabs, run frame
// by frame with buttons and axes held.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    static Play() { GameHost.Boot(); }

    public static void Frames(int n, params string[] held)
    {
        List<string> buttons = new List<string>();
        Dictionary<string, float> axes = new Dictionary<string, float>();
        foreach (string h in held)
        {
            string[] pair = h.Split('=');
            if (pair.Length == 2) axes[pair[0]] = float.Parse(pair[1], System.Globalization.CultureInfo.InvariantCulture);
            else buttons.Add(h);
        }
        Engine.SetInput(buttons, axes);
        for (int i = 0; i < n; i++) Engine.Frame();
    }

    /// <summary>A press the hero's next physics step sees: held for one frame, then released.</summary>
    public static void Press(string button, params string[] alsoHeld)
    {
        // The hero reads a press in the physics step of the frame after it; a frame with no step
        // would lose it, so the press waits for a frame whose next frame has one.
        while (Time.timeScale > 0 && !StepAfterNext()) Frames(1, alsoHeld);
        Frames(1, alsoHeld.Append(button).ToArray());
        Frames(1, alsoHeld);
    }

    public static bool StepAfterNext()
    {
        double fixedTime = Time.fixedTime, next = Time.time + 1 / 60.0;
        while (fixedTime + 0.02 <= next + 1e-5) fixedTime += 0.02;
        return fixedTime + 0.02 <= next + 1 / 60.0 + 1e-5;
    }

    public static GameDataManager Data { get { return SingletonMonoBehaviour<GameDataManager>.Instance; } }
    public static PlayerCharacter Hero { get { return Data.Player; } }
    public static GameEventManager Events { get { return SingletonMonoBehaviour<GameEventManager>.Instance; } }
    public static StageManager Stage { get { return SingletonMonoBehaviour<StageManager>.Instance; } }
    public static SceneManager Scenes { get { return SingletonMonoBehaviour<SceneManager>.Instance; } }
    public static bool Flag(GameDataManager.GameFlagType f) { return Data.GameFlag[f]; }

    public static string Dump() { return string.Join("\n", Engine.Dump()); }
    public static string Talk { get { return TalkText("TalkBalloon"); } }
    public static string Speaker { get { return TalkText("NamePlate"); } }
    static string TalkText(string part)
    {
        return GameObject.Find("TalkManager").transform.Find("TalkWindow/" + part + "/Text").GetComponent<UnityEngine.UI.Text>().text;
    }

    /// <summary>From wherever the last test left off, back to the title, then Start.</summary>
    public static void NewGame(bool skipOpening = true)
    {
        if (Scenes.CurrectScene == SceneManager.SceneType.SCENE_GAME_MAIN)
        {
            Frames(2);
            Frames(1, "Pause");
            Frames(1, "Vertical=-1");
            Frames(1, "Attack");
            Frames(2);
        }
        Frames(1, "Vertical=1");
        Frames(1, "Attack");
        Frames(2);
        Until(() => Events.IsPlayingEvent, 200);
        if (skipOpening) SkipTalk();
    }

    /// <summary>Runs frames until the condition holds; false when it never did.</summary>
    public static bool Until(System.Func<bool> done, int frames, params string[] held)
    {
        for (int i = 0; i < frames; i++)
        {
            if (done()) return true;
            Frames(1, held);
        }
        return done();
    }

    /// <summary>Attack completes each line, then advances, until the event is over; the lines seen.</summary>
    public static List<string> SkipTalk()
    {
        List<string> lines = new List<string>();
        for (int presses = 0; presses < 400 && GameObject.Find("GameEventManager") != null && Events.IsPlayingEvent; presses++)
        {
            // Only an open talk window takes the press; a slash would start otherwise.
            if (GameObject.Find("TalkManager/TalkWindow") != null) Frames(1, "Attack");
            Frames(1);
            if (GameObject.Find("TalkManager") != null && Talk.Length > 0 && (lines.Count == 0 || lines[lines.Count - 1] != Talk)) lines.Add(Talk);
        }
        Frames(1);
        return lines;
    }

    /// <summary>Starts an event as a character or box does, and pages through its talk.</summary>
    public static List<string> PlayEvent(GameEventManager.GameEventType type)
    {
        Events.PlayEvent(type);
        Frames(2);
        return SkipTalk();
    }

    /// <summary>Puts the hero where a job starts: a cell of the current area.</summary>
    public static void PutHero(int col, int row, bool right = true)
    {
        Hero.ResetPlayer(new Vector3(col * GameHost.CHIP, -row * GameHost.CHIP, 0), right);
        Hero.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        Frames(3);
    }

    public static void GoToArea(int id)
    {
        Stage.SetStage(id, true);
        Frames(2);
        Until(() => !Stage.IsChangingStage, 300);
        Frames(2);
    }

    /// <summary>The active objects below a root, such as a manager's pools.</summary>
    public static List<T> Live<T>(string root)
    {
        List<T> found = new List<T>();
        Collect(GameObject.Find(root).transform, found);
        return found;
    }

    static void Collect<T>(Transform t, List<T> found)
    {
        foreach (Transform c in t)
        {
            if (!c.gameObject.activeInHierarchy) continue;
            T item = c.GetComponent<T>();
            if (item != null) found.Add(item);
            Collect(c, found);
        }
    }
}

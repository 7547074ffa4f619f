/*
 * Holds run-wide game state for a Unity scene in a single MonoBehaviour: a flag table keyed by
 * each GameFlagType value, gold, life and its cap, a combo count and the respawn point. Awake
 * first fills the defaults, then finds the player object. Other code reads the properties and
 * changes them through the small add, halve, set and reset methods.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameDataManager : SingletonMonoBehaviour<GameDataManager>
{
    public enum GameFlagType
    {
        FLAG_KATE_OP_TALK,
        FLAG_GET_FUU,
        FLAG_GET_DO,
        FLAG_GET_KONBU,
        FLAG_GET_NEGI,
        FLAG_GET_TOFU,
        FLAG_GET_MISO,
        FLAG_ALREADY_DEAD,
        FLAG_EVERY_TIME_TRUE,
        FLAG_MAX
    };

    private Dictionary<GameFlagType, bool> m_gameFlag;
    public Dictionary<GameFlagType, bool> GameFlag { get { return m_gameFlag; } }

    public PlayerCharacter Player
    {
        get;
        private set;
    }

    public const int GOLD_MAX = 99999;
    public int MAX_HEART_BASE_NUM
    {
        get { return 3; }
    }
    public const int MAX_LIFE_MAX = 6;
    public int Gold
    {
        get;
        set;
    }
    public int Life
    {
        get;
        set;
    }
    public int MaxLife
    {
        get;
        set;
    }
    public int Combo
    {
        get;
        private set;
    }
    public int RespawnArea
    {
        get;
        private set;
    }

    public bool RespawnDirRight
    {
        get;
        private set;
    }

    public Vector3 RespawnPosition
    {
        get;
        private set;
    }

    void Awake()
    {
        Initialize();
        Input.multiTouchEnabled = false;
        SetPlayer();
    }
    
     private void Initialize()
     {
         m_gameFlag = new Dictionary<GameFlagType, bool>();

         // Every enum value, FLAG_MAX included, starts false, so reading any flag through the
         // indexer finds a key.
         foreach(GameFlagType type in System.Enum.GetValues(typeof(GameFlagType)))
         {
             GameFlag[type] = false;
         }
         // Set after the loop so that it overrides the false it was just given.
         GameFlag[GameFlagType.FLAG_EVERY_TIME_TRUE] = true; 
         MaxLife = MAX_LIFE_MAX;
         Life = MaxLife;
         Gold = 0;
         Combo = 0;
         RespawnArea = 0;
         RespawnPosition = Vector3.zero;
         RespawnDirRight = true;
     }

    public void SetRespawn( int area, Vector3 pos, bool dirRight )
    {
        RespawnDirRight = dirRight;
        RespawnPosition = pos;
        RespawnArea = area;
    }

    public void SetPlayer()
    {
        // The lookup runs only while Player is null, so later calls keep the first player found.
        if( Player == null )
        {
            GameObject obj = GameObject.Find( "PlayerTail" );
            Player = obj.GetComponent<PlayerCharacter>();
        }
    }

    public void AddGold( int num )
    {
        Gold += num;
    }

    public void ReduceHalfGold()
    {
        // RoundToInt rounds a .5 result to the even integer, so 5 gold becomes 2 and 7 becomes 4.
        Gold = Mathf.RoundToInt(Gold / 2f);
    }

    public void AddLife( int num )
    {
        Life += num;
        // A negative num lowers life, and the clamp keeps it within 0 to MaxLife, so adding -10 to
        // 6 gives 0.
        Life = Mathf.Clamp( Life, 0, MaxLife );
    }
    public void SetLifeMax()
    {
        Life = MaxLife;
    }
    public void AddCombo()
    {
        Combo++;
    }
    public void ResetCombo()
    {
        Combo = 0;
    }
}

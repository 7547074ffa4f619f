/*
 * Turns a CSV map of numeric codes into spawner objects laid out on a grid under this object.
 * Awake loads one prefab per code from Resources. SetCSV then clears earlier children and reads
 * each row and cell, instantiating the prefab for each known code at its grid position with its
 * facing taken from the direction table. Codes 144 to 152 have no prefab and are passed to
 * PlayerAppearManager as numbered appear points instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class TilePutManager : MonoBehaviour
{
    #region 列挙型


    #endregion

    #region 構造体／クラス


    #endregion


	/// <summary>
	/// Maps each map code to the Resources path of the spawner prefab it places; codes with an
	/// empty path get no prefab and are treated as player appear points when the CSV is read.
	/// </summary>
	readonly Dictionary<int , string> SPAWN_STRING = new Dictionary<int, string>(){
		//マップ番号 	イベント	説明
		{3,"Prefabs/Spawner/PutGoldSpawner"},
		{4,"Prefabs/Spawner/PutHeartSpawner"},
		{16,"Prefabs/Spawner/TreasureBoxFooSpawner"},
		{17,"Prefabs/Spawner/TreasureBoxDoSpawner"},
        {18,"Prefabs/Spawner/TreasureBoxSpawner"},
        {32,"Prefabs/Spawner/TreasureBoxSpawner"},
		{33,"Prefabs/Spawner/TreasureBox10Spawner"},
		{34,"Prefabs/Spawner/TreasureBox25Spawner"},

        {48,"Prefabs/Spawner/Enemy/WalkingPampkinSpawner"},
        {49,"Prefabs/Spawner/Enemy/WalkingPampkinSpawner"},

        {50,"Prefabs/Spawner/Enemy/FlyingPampkinDownSpawner"},
        {51,"Prefabs/Spawner/Enemy/FlyingPampkinUpSpawner"},
        {52,"Prefabs/Spawner/Enemy/FlyingPampkinDownSpawner"},
        {53,"Prefabs/Spawner/Enemy/FlyingPampkinUpSpawner"},

        {54,"Prefabs/Spawner/Enemy/TowerPampkinMinSpawner"},
        {55,"Prefabs/Spawner/Enemy/TowerPampkinMinSpawner"},
        {56,"Prefabs/Spawner/Enemy/TowerPampkinSpawner"},
        {57,"Prefabs/Spawner/Enemy/TowerPampkinSpawner"},

        {58,"Prefabs/Spawner/Enemy/JumpPampkinSpawner"},
        {59,"Prefabs/Spawner/Enemy/JumpPampkinSpawner"},

        {60,"Prefabs/Spawner/Enemy/JumpConePampkinSpawner"},

        {112,"Prefabs/Spawner/Actor/ActorKateStartSpawner"},
		{113,"Prefabs/Spawner/Actor/ActorKateFuuSpawner"},
		{114,"Prefabs/Spawner/Actor/ActorKateDoSpawner"},
		{115,"Prefabs/Spawner/Actor/ActorKateHoleSpawner"},
		{116,"Prefabs/Spawner/Actor/ActorKatePillarHallSpawner"},
		
		{128,"Prefabs/Spawner/AreaChange/AreaChange0Spawner"},
		{129,"Prefabs/Spawner/AreaChange/AreaChange1Spawner"},
		{130,"Prefabs/Spawner/AreaChange/AreaChange2Spawner"},
		{131,"Prefabs/Spawner/AreaChange/AreaChange3Spawner"},
		{132,"Prefabs/Spawner/AreaChange/AreaChange4Spawner"},
		{133,"Prefabs/Spawner/AreaChange/AreaChange5Spawner"},
		{134,"Prefabs/Spawner/AreaChange/AreaChange6Spawner"},
		{135,"Prefabs/Spawner/AreaChange/AreaChange7Spawner"},
		{136,"Prefabs/Spawner/AreaChange/AreaChange8Spawner"},

		{144,""},
		{145,""},
		{146,""},
		{147,""},
		{148,""},
		{149,""},
		{150,""},
		{151,""},
		{152,""},

        {160,"Prefabs/Spawner/Actor/ActorShopKonbuSpawner"},
        {161,"Prefabs/Spawner/Actor/ActorShopNegiSpawner"},

        {176,"Prefabs/Spawner/AreaChange/StageMapStart"},
        {177,"Prefabs/Spawner/AreaChange/StageMapMid"},
        {178,"Prefabs/Spawner/AreaChange/StageMapEnd"},
        {179,"Prefabs/Spawner/AreaChange/StageMapBall"},
    };

    /// <summary>
    /// Facing for each code's spawner, where true means right; it has an entry for every key of
    /// SPAWN_STRING because the spawn loop indexes it directly, so a code added there needs an
    /// entry here too.
    /// </summary>
    readonly Dictionary<int , bool> SPAWN_DIRECTION_RIGHT = new Dictionary<int, bool>(){
        //マップ番号 	右向きか
        {3,false},
        {4,false},
        {16,false},
        {17,false},
        {18,false},
        {32,false},
        {33,false},
        {34,false},

        {48,false},
        {49,true},

        {50,false},
        {51,false},
        {52,true},
        {53,true},

        {54,false},
        {55,true},
        {56,false},
        {57,true},

        {58,false},
        {59,true},

        {60,false},

        {112,false},   
        {113,false},
        {114,false},
        {115,false},
        {116,false},

        {128,false},
        {129,false},
        {130,false},
        {131,false},
        {132,false},
        {133,false},
        {134,false},
        {135,false},
        {136,false},

        {144,true},
        {145,true},
        {146,true},
        {147,true},
        {148,true},
        {149,true},
        {150,true},
        {151,true},
        {152,true},

        {160,false},
        {161,false},

        {176,false},
        {177,false},
        {178,false},
        {179,false},
    };
	

	/// <summary>
	/// Prefabs loaded in Awake, keyed by map code; it holds only codes with a non-empty path, which
	/// lets SetCSV tell prefab codes from appear-point codes.
	/// </summary>
	private Dictionary<int, GameObject> spawnPrefabs;


    //-------------------------
    //public変数
    //-------------------------
    public TextAsset m_csvData;
    public int m_Width = 16;
    public int m_Height = 16;
    public float m_ChipSize = 0.24f;
    //-------------------------
    //private/protected変数
    //-------------------------
    private int CameraChipWidth;
    private int CameraChipHeight;
    private GameObject MapChipContainer;

	/// <summary>
	/// 初期化。一度だけ呼ばれる。
	/// </summary>
	void Awake()
	{
        // Builds the cache once so that SetCSV never calls Resources.Load per tile.
        spawnPrefabs = new Dictionary<int, GameObject>();
        foreach( KeyValuePair<int, string> pair in SPAWN_STRING)
        {
            if( !string.IsNullOrEmpty( SPAWN_STRING[pair.Key] ) ){
                spawnPrefabs[pair.Key] = Resources.Load(pair.Value) as GameObject;
            }
        }
	}

    /// <summary>
    /// Replaces the current layout with the one in csv; a cell's column is its index after empty
    /// cells are dropped, not its position in the text.
    /// </summary>
    public void SetCSV( TextAsset csv )
    {
	    // Clears spawners left by an earlier call; appear points already added to
	    // PlayerAppearManager are not removed here.
	    KillAll();
        m_csvData = csv;
        // CSVから1文字ずつデータを取得
		char[] spRowChar = new char[]{'\n'};
		char[] spChipChar = new char[]{','};
		// Blank lines are dropped, so a blank line does not advance the row count and every row
		// below it moves up by one.
		string[] rows = m_csvData.text.Split(spRowChar , System.StringSplitOptions.RemoveEmptyEntries);
		
		for( int rowIndex=0 ; rowIndex<rows.Length ; ++rowIndex )
		{
			// Empty cells are dropped too: in the row "3,,4" code 4 lands in column 1, not column
			// 2.
			string[] chips = rows[rowIndex].Split(spChipChar , System.StringSplitOptions.RemoveEmptyEntries);
	
			for( int chipIndex=0 ; chipIndex<chips.Length ; ++chipIndex )
			{
				int chipNumber;
                // Cells that are not integers are skipped but still take up a column; a trailing
                // carriage return from Windows line endings still parses, because the default
                // integer style allows trailing white space.
                if (int.TryParse(chips[chipIndex], out chipNumber))
                {
                    // Zero, negative and unlisted codes such as 153 place nothing.
                    if (chipNumber > 0 && SPAWN_STRING.ContainsKey(chipNumber))
                    {
                        // Columns run right and rows run downward from the origin: row 2, column 5
                        // with a chip size of 0.24 gives (1.2, -0.48, 0).
                        Vector3 spawnPosition = new Vector3( chipIndex * m_ChipSize , -rowIndex * m_ChipSize , 0.0f );
                        if (spawnPrefabs.ContainsKey(chipNumber))
                        {
                            var spawner = Instantiate(spawnPrefabs[chipNumber]);
                            // The position is set before parenting, and assigning the parent keeps
                            // the world position, so spawners sit at these world coordinates
                            // wherever this object is.
                            spawner.transform.position = spawnPosition;
                            spawner.transform.parent = gameObject.transform;
                            var objSpawner = spawner.GetComponent<ObjectSpawner>();
                            if (objSpawner != null)
                            {
                                // Only spawners carrying an ObjectSpawner get a facing; for
                                // example, code 49 faces right and code 48 faces left.
                                objSpawner.DirRight = SPAWN_DIRECTION_RIGHT[chipNumber]; 
                            }
                        }else if(chipNumber >= 144 && chipNumber < 160){
                            SingletonMonoBehaviour<PlayerAppearManager>.Instance.AddPoint( chipNumber - 144 , spawnPosition );
                        }
                    }
                }
			}
		}
		

    }


    public void KillAll()
    {
        // Destroys every child of this object, which holds the spawners SetCSV placed; Destroy
        // takes effect at the end of the frame, so the old children still exist while a following
        // SetCSV adds new ones.
        foreach (Transform t in gameObject.transform)
        {
            Destroy(t.gameObject);
        }
    }
    /// <summary>
    /// 更新。
    /// </summary>
    void Update()
    {
        
    }

    #region プロパティ

    #endregion

    #region イベント
    

    #endregion
}

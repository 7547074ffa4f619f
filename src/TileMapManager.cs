/*
 * Turns a CSV of integer chip IDs into a drawn tile layer and, when isMakeCollider is set, merged
 * BoxCollider2D rectangles. SetCSV destroys the previous colliders, mesh and container, parses the
 * values into ChipIDs in row-major order, then builds a fixed 28 by 17 grid of quads in a child
 * MapChipContainer. Only that window is drawn: each LateUpdate moves the container with
 * GameCamera, snapped to the chip grid, and rewrites the quad UVs from the chips under the view.
 * Chip 0 counts as empty for both drawing and collision.
 */
using UnityEngine;

public class TileMapManager : MonoBehaviour
{
    // CSVファイル
	public int m_Width=16;
    public int m_Height=16;
    /// <summary>
    /// World size of one chip, also used for the texture tile side of 100 * m_ChipSize pixels.
    /// </summary>
    public	float	m_ChipSize = 0.24f;

    public TextAsset m_csvData;
    public bool isMakeCollider;

    public	Material		chipMaterial;		// マテリアル

	public string	LayerName="Default";
    public int Layer;							// マップ用のレイヤー
    public int OrderInLayer;					// レイヤー内での表示順

    #region パラメータ
    Mesh mapMesh;								// マップを表示する四角のメッシュ
    Vector3[] m_vertices;						// 縦が底辺の四角の頂点Vector3[CameraChipWidth*CameraChipHeight*4]配列
    int[] m_triangles;							// 1枚のマッピングが6個のVertexを持つint[m_Width*m_Height*6]の配列
    Vector2[] m_uv;								// 四角のUVVector2[CameraChipWidth*CameraChipHeight*4]配列
    int CameraChipWidth;						// Vector3の横
    int CameraChipHeight;						// Vector3の縦
    #endregion


    /// <summary>
    /// 1次元の配列にマップを入れる配列(128までしか表示できない)
    /// ステージに配置されるチップのID(チップの総数)
    /// </summary>
    int[] ChipIDs;

    /// <summary>
    /// コライダーをみて作成しているかフラグ
    /// </summary>
    bool[] m_alreadyCreated;

    GameObject MapChipContainer;				// マップチップを表示するゲームオブジェクト
    /// <summary>
    /// Must be assigned before SetCSV, since LateUpdate reads it once MapChipContainer exists.
    /// </summary>
    public Camera GameCamera;					// 様式Cameraクラスにアタッチされた。

	public void SetCSV(int width,int height,TextAsset csv)
	{
        m_Width=width;
        m_Height=height;
		m_csvData=csv;

        // Destroy takes effect at the end of the frame, so old and new colliders exist together
        // until then.
        initStageComponents();

        char[] lineSplitter = { '\n' }; 		// CSVファイルを行ごとに区切る
        char[] commnaSplitter = { ',' };		// CSVファイルをカンマで区切る
        string[] lineData = m_csvData.text.Split(lineSplitter, System.StringSplitOptions.RemoveEmptyEntries);

		ChipIDs=new int[m_Width * m_Height];
        int count = 0;
		// Values fill ChipIDs in reading order, regardless of row breaks; a cell that doesn't
		// parse is skipped without leaving a gap. Fewer than Width*Height values leave the rest 0;
		// more overrun the array and throw.
		for (int y=0;y<lineData.Length;y++)
        {
			string[] commaData = lineData[y].Split(commnaSplitter, System.StringSplitOptions.RemoveEmptyEntries);
            for (int x= 0; x<commaData.Length;x++)
            {
                int value;	// int.TryParse()を使うため。intに変換できると、成果と同時にコンテキスト変数valueに値が入る
                if (int.TryParse(commaData[x], out value))
                {
                    ChipIDs[count] = value;
                    count++;
                }
            }
        }

        setStageComponemts();
	}

    private void setStageComponemts()
	  {
		m_alreadyCreated = new bool[m_Width * m_Height];

		if(isMakeCollider)
		{
			makeCollider();			// 当たり判定生成
		}

		// 26 by 15 chips plus two spare in each direction, giving 476 quads.
		CameraChipWidth = 26 + 2;
		CameraChipHeight = 15 + 2;
	
		MapChipContainer = new GameObject("MapChipContainer");
		MapChipContainer.transform.position = Vector3.zero;
		MapChipContainer.transform.parent=transform;

		MeshRenderer renderer=MapChipContainer.AddComponent<MeshRenderer>();          // マップチップ設定
		renderer.sortingLayerName=LayerName;
		renderer.sortingOrder=OrderInLayer;

		MeshFilter meshFilter=MapChipContainer.AddComponent <MeshFilter>();                          // メッシュ設定
		renderer.material=chipMaterial;

		meshFilter.mesh = new Mesh();
		// sharedMesh is the mesh just assigned, so writes to mapMesh change what the filter draws.
		mapMesh = meshFilter.sharedMesh;
		mapMesh.name="MapMesh";

		#region メッシュの頂点設定
		// ここから
		m_vertices = new Vector3[CameraChipWidth * CameraChipHeight * 4];
		m_triangles = new int[CameraChipWidth * CameraChipHeight * 6];
		m_uv = new Vector2[CameraChipWidth * CameraChipHeight * 4];
		int count2 = 0;

		for (int y=0;y<CameraChipHeight;y++)
		{
			for(int x=0;x<CameraChipWidth;x++)
			{
				// Quad (x, y) is centred at (x, -y) chips, with corners top-left, top-right,
				// bottom-left, bottom-right; with 0.24 chips, quad (0,0) spans -0.12 to 0.12 on
				// both axes.
				m_vertices[(x +y * CameraChipWidth) * 4]=new Vector3((x-0.5f)*m_ChipSize,-(y-0.5f)*m_ChipSize,0);
				m_vertices[(x +y * CameraChipWidth) * 4+1]=new Vector3((x +0.5f)*m_ChipSize,-(y-0.5f)*m_ChipSize,0);
				m_vertices[(x+ y * CameraChipWidth) * 4+2]=new Vector3((x-0.5f)*m_ChipSize ,-(y+0.5f)*m_ChipSize,0);
				m_vertices[(x +y * CameraChipWidth) * 4 + 3]=new Vector3((x+0.5f)*m_ChipSize,-(y+0.5f)*m_ChipSize,0);

				// count2 equals x + y * CameraChipWidth, so 4*count2 is this quad's first vertex;
				// triangles (0,1,2) and (2,1,3) cover it.
				m_triangles[(x + y * CameraChipWidth) * 6 +0]= 4*count2;
				m_triangles[(x + y * CameraChipWidth) * 6 +1]= 4*count2 +1;
				m_triangles[(x + y * CameraChipWidth) * 6 +2]= 4*count2 +2;
				m_triangles[(x + y * CameraChipWidth) * 6 +3]= 4*count2 +2;
				m_triangles[(x + y * CameraChipWidth) * 6 +4]= 4*count2 +1;
				m_triangles[(x + y * CameraChipWidth) * 6 +5]= 4*count2 +3;

				count2++;
			}
		}

        // Mesh生成終わり
		mapMesh.vertices = m_vertices;
		mapMesh.triangles=m_triangles;
		#endregion
	}

    void initStageComponents()
    {
        BoxCollider2D[] cols = GetComponents<BoxCollider2D>();
        foreach(BoxCollider2D c in cols)
        {
            Destroy(c);
        }

        MeshRenderer[] ren=GetComponents<MeshRenderer>();
        foreach (MeshRenderer mr in ren)
        {
            Destroy(mr);
        }

        MeshFilter[] fil = GetComponents<MeshFilter>();
        foreach(MeshFilter mff in fil)
        {
            Destroy(mff);
        }
        Destroy(mapMesh);
        Destroy(MapChipContainer);
        MapChipContainer = null;
    }

    #region コライダー生成
    void makeCollider()
    {
        // With a PlatformEffector2D on this object, each generated collider is marked
        // usedByEffector so the effector acts on it.
        bool isFloor = (GetComponent<PlatformEffector2D>() != null);

        // 初期化
        for (int x = 0; x < m_Width; x++)
        {
            for (int y = 0; y < m_Height; y++)
            {
                m_alreadyCreated[x + y * m_Width] = false;
            }
        }

        for(int y=0;y<m_Height;y++)
        {
            for (int x =0; x < m_Width; x++)
            {
                int[] c = getColliderCombined(x, y);

                // c[2] is -1 when the start chip is empty or already covered, so no box is added.
                if (ChipIDs[x + y * m_Width] > 0 && c[2] >= 0 && c[3] >= 0)
                {
                    float w = c[2] - c[0];
                    float h= c[3] - c[1];

                    BoxCollider2D col = gameObject.AddComponent<BoxCollider2D>();
                    // A box from chip (2,3) to (4,3) has w 2 and h 0, giving size 0.72 by 0.24 and
                    // offset (0.72, -0.72) with 0.24 chips: the centre of the middle chip.
                    col.size = new Vector2(m_ChipSize * (w+1), m_ChipSize * (h+1));
                    col.offset = new Vector2(m_ChipSize * (c[0] + w / 2), -m_ChipSize * (c[1] + h / 2));

                    col.usedByEffector=isFloor;
                }
            }
        }
    }

    /// <summary>
    /// Returns x1, y1, x2, y2 in chips and marks each chip it covers. From (0,0) with rows "1 1 0",
    /// "1 1 0", "1 0 0", the row grows to x2 = 1, rows 0 and 1 pass, row 2 has a 0 at x 1 and
    /// stops, giving a 2 by 2 box; (0,2) later gets its own box.
    /// </summary>
    int[] getColliderCombined(int x, int y)
    {
        int[] corner = new int[4]; // x1,y1,x2,y2
        corner[0] = x;               // 左上  x
        corner[1] = y;               // 左上  y
        corner[2] = -1;              // 右下  x
        corner[3] = -1;              // 右下  y


        int val = ChipIDs[x + y * m_Width];
        if (val <= 0 || m_alreadyCreated[x + y * m_Width])
        {
            return corner;
        }

        // xをすすめて一致しなくなるまで
        for (int i = x; i < m_Width; i++)
        {
            if (!m_alreadyCreated[i + y * m_Width] && !isDefferentTypeChip(ChipIDs[i + y * m_Width], val))
            {
                corner[2] = i;
                m_alreadyCreated[i + y * m_Width] = true;
            }
            else
            {
                break;
            }
        }

        // yを進めて1行まるまるチップの種類(チップ値)が一致しないかどうか
        for (int j = y; j < m_Height; j++)
        {
            // Set when the candidate row holds an empty chip in x..x2; the start chip is skipped
            // because it was checked above.
            bool isMatched = false;
            for (int i = x; i <= corner[2]; i++)
            {
                if (i == x && j == y) continue;

                if (isDefferentTypeChip(ChipIDs[i + j * m_Width], val))
                {
                    isMatched = true;
                    break;
                }
            }

            if (isMatched)
            {
                break;
            }

            corner[3] = j;

            for (int i = x; i <= corner[2]; i++)
            {
                m_alreadyCreated[i + j * m_Width] = true;
            }
        }

        return corner;
    }

    bool isDefferentTypeChip(int a, int b)
    {
        // Only emptiness matters, so chips with different non-zero IDs merge into one box.
        return a == 0 || b == 0;
    }
    #endregion


    void LateUpdate()
    {
        if(MapChipContainer != null)
        {
            Vector3 leftBottom = GameCamera.ScreenToWorldPoint(new Vector3(0, 0, 5));
            Vector3 rightUeper = GameCamera.ScreenToWorldPoint(new Vector3(GameCamera.pixelWidth, GameCamera.pixelHeight, 5));

            // First visible chip column and row, truncated; rows count downward, so y is negated.
            int chipIndexLeftBottomX = (int)((leftBottom.x - m_ChipSize) / m_ChipSize);
            int chipIndexRightTopY = (int)((-rightUeper.y - m_ChipSize) / m_ChipSize);

            MapChipContainer.transform.position = GameCamera.transform.position;

            // Subtracts the part of a chip between the grid line and the view edge, snapping quads
            // to the grid: with 0.24 chips and leftBottom.x 1.0, the index is 3 and the shift is
            // 1.0 - 0.96 = 0.04.
            MapChipContainer.transform.position += new Vector3(-3.2f - (leftBottom.x - (chipIndexLeftBottomX + 1) * m_ChipSize),
                1.8f - (rightUeper.y + (chipIndexRightTopY + 1) * m_ChipSize), 5);

            int count = 0;
            for (int y = 0; y < CameraChipHeight; y++)
            {
                // Clamping repeats the edge chips for window cells beyond the map.
                int chipIdY = Mathf.Clamp(chipIndexRightTopY + y + 1, 0, m_Height - 1);
				for (int x = 0; x < CameraChipWidth; x++)
                {
                    int chipIdX = Mathf.Clamp(chipIndexLeftBottomX + x + 1, 0, m_Width - 1);
                    if (ChipIDs[chipIdX + chipIdY * m_Width] > 0)
                    {
                        Vector2[] chipUV = getChipUV(ChipIDs[chipIdX + chipIdY * m_Width]);
                        for (int i = 0; i < 4; i++)
                        {
                            m_uv[(x + y * CameraChipWidth) * 4 + i] = chipUV[i];
                        }
                    }
                    else
                    {
                        // Empty chips get all four UVs at one point, collapsing the quad's texture
                        // to a single texel.
                        for (int i = 0; i < 4; i++)
                        {
                            m_uv[(x + y * CameraChipWidth) * 4 + i] = Vector2.zero;
                        }
                    }
                    count++;
                }
            }
            mapMesh.uv = m_uv;
        }
    }

    Vector2[] getChipUV(int id)
    {
        Vector2[] uv = new Vector2[4];

        // Without a material all four UVs stay zero.
        if(chipMaterial != null)
        {
            int imageH = chipMaterial.mainTexture.width;
            int imageV = chipMaterial.mainTexture.height;
            // Tiles per texture row; the tile side is 24 pixels for a 0.24 chip.
            int CountH = Mathf.FloorToInt(imageH / (100 * m_ChipSize));
            int CountV = Mathf.FloorToInt(imageV / (100 * m_ChipSize));

            int posU = id % CountH;
            int posV = id / CountH;

            // Rows count from the top of the texture, hence 1 - v. With a 240-pixel texture and
            // 24-pixel tiles, id 13 gives column 3 and row 1: u 0.3 to 0.4, v 0.9 down to 0.8.
            uv[0] = new Vector2(100f * m_ChipSize * posU / imageH, 1f - 100 * m_ChipSize * (posV) / imageV);
            uv[1] = new Vector2(100f * m_ChipSize * (posU + 1) / imageH, 1f - 100 * m_ChipSize * (posV) / imageV);
            uv[2] = new Vector2(100f * m_ChipSize * posU / imageH, 1f - 100 * m_ChipSize * (posV + 1) / imageV);
            uv[3] = new Vector2(100f * m_ChipSize * (posU + 1) / imageH, 1f - 100 * m_ChipSize * (posV + 1) / imageV);
        }

        return uv;
    }

	void Update()
    {
        
	}
}

/*
 * Keeps one pool of gimick objects per GimickType. Awake loads each type's prefab from Resources
 * and creates an empty root object for it under this manager. CreateGimick reuses an inactive
 * child of that root or instantiates a new one, then passes position, direction and spawner to its
 * GimickObject component. KillAll destroys the pooled children under every root.
 */
using UnityEngine;

public class GimickManager : SingletonMonoBehaviour<GimickManager>
{
  public enum GimickType
  {
    GIMICK_BOX_NORMAL = 0,
    GIMICK_BOX_FOO,
    GIMICK_BOX_DO,
    GIMICK_BOX_GOLD_10,
    GIMICK_BOX_GOLD_25,

    GIMICK_MAX,
  }

  /**************************************/
  static readonly string[] PREFAB_PATH =
  {
    "Prefabs/Gimicks/TresureBox",
    "Prefabs/Gimicks/TresureBoxFoo",
    "Prefabs/Gimicks/TresureBoxDo",
    "Prefabs/Gimicks/TresureBox_10",
    "Prefabs/Gimicks/TresureBox_25",
  };

  /// <summary>
  /// Indexed by (int)GimickType, like m_RootObject; PREFAB_PATH must hold one path per type, in
  /// enum order, up to GIMICK_MAX.
  /// </summary>
  private GameObject[] m_GimickPrefabs;
  private GameObject[] m_RootObject;

  void Awake()
  {
    m_GimickPrefabs = new GameObject[(int)(GimickType.GIMICK_MAX)];
    m_RootObject = new GameObject[(int)(GimickType.GIMICK_MAX)];
    for (int i = 0;i < (int)(GimickType.GIMICK_MAX);i++)
    {
      m_GimickPrefabs[i] = Resources.Load(PREFAB_PATH[i]) as GameObject;
      m_RootObject[i] = new GameObject("Root_" + m_GimickPrefabs[i].name);
      m_RootObject[i].transform.parent = transform;
    }
  }

  // Update is called once per frame
  void Update()
  {
  }

  public GameObject CreateGimick(GimickType eType, Vector3 position, bool dirRight = false, ObjectSpawner spawn = null)
  {
    int index = (int)(eType);
    GameObject gimick = Create(m_RootObject[index].transform, m_GimickPrefabs[index]);
    gimick.transform.localScale = Vector3.one;
    GimickObject gimickObject = gimick.GetComponent<GimickObject>();
    gimickObject.Create(position, dirRight);

    gimickObject.SetSpawnObject(spawn);
    return gimick;
  }

  /// <summary>
  /// Returns the first inactive child of rootObj without activating it. A copy of prefab is
  /// instantiated and parented under rootObj only when every child is active or there are none, so
  /// the pool grows by one object at a time.
  /// </summary>
  public GameObject Create(Transform rootObj, GameObject prefab)
  {
    int childCount = rootObj.childCount;
    for (int i = 0;i < childCount;i++)
    {
      GameObject child = rootObj.GetChild(i).gameObject;
      if (child.activeSelf == false)
      {
        return child;
      }
    }

    GameObject newIns = Instantiate(prefab);
    newIns.transform.parent = rootObj;

    return newIns;
  }

  public void KillAll()
  {
    if (m_RootObject == null)
    {
      return;
    }

    for (int i = 0;i < (int)(GimickType.GIMICK_MAX);i++)
    {
      if (m_RootObject[i] == null)
      {
        continue;
      }

      // ルートオブジェクト以下の子オブジェクト全て破棄
      Transform rootObj = m_RootObject[i].transform;
      int childCount = rootObj.childCount;
      for (int j = 0;j < childCount;j++)
      {
        GameObject child = rootObj.GetChild(j).gameObject;
        Destroy(child);
      }
    }
  }
}

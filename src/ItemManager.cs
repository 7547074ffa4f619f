/*
 * Pools item objects per ItemType in the same way as the gimick manager. Awake loads one prefab
 * per type and makes a root for it. CreateItem reuses an inactive child or instantiates a new one,
 * then initialises it through GameItemObject. KillAll destroys every pooled item.
 */
using UnityEngine;

public class ItemManager : SingletonMonoBehaviour<ItemManager>
{
  public enum ItemType
  {
    ITEM_HEART = 0,
    ITEM_GOLD,
    ITEM_PUT_GOLD,
    ITEM_PUT_HEART,

    ITEM_MAX,
  }

  /**************************************/
  static readonly string[] PREFAB_PATH =
  {
    "Prefabs/Items/ItemHeart",
    "Prefabs/Items/ItemGold",
    "Prefabs/Items/PutItemGold",
    "Prefabs/Items/PutItemHeart",
  };

  /// <summary>
  /// Indexed by (int)ItemType; PREFAB_PATH must list one prefab per type, in enum order, up to
  /// ITEM_MAX.
  /// </summary>
  private GameObject[] m_ItemPrefabs;
  private GameObject[] m_RootObject;

  void Awake()
  {
    m_ItemPrefabs = new GameObject[(int)(ItemType.ITEM_MAX)];
    m_RootObject = new GameObject[(int)(ItemType.ITEM_MAX)];
    for (int i = 0;i < (int)(ItemType.ITEM_MAX);i++)
    {
      m_ItemPrefabs[i] = Resources.Load(PREFAB_PATH[i]) as GameObject;
      m_RootObject[i] = new GameObject("Root_" + m_ItemPrefabs[i].name);
      m_RootObject[i].transform.parent = transform;
    }
  }

  // Update is called once per frame
  void Update()
  {
  }

  public GameObject CreateItem(ItemType eType, Vector3 position, bool dirRight = false, ObjectSpawner spawn = null)
  {
    int index = (int)(eType);
    GameObject item = Create(m_RootObject[index].transform, m_ItemPrefabs[index]);
    item.transform.localScale = Vector3.one;
    GameItemObject pickUp = item.GetComponent<GameItemObject>();
    pickUp.Create(position, dirRight);

    pickUp.SetSpawnObject(spawn);
    return item;
  }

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

    for (int i = 0;i < (int)(ItemType.ITEM_MAX);i++)
    {
      if (m_RootObject[i] == null)
      {
        continue;
      }

      // ルートオブジェクト以下の子オブジェクト全て破棄
      Transform rootObj = m_RootObject[i].transform;
      int childCount = rootObj.childCount;
      // Destroy takes effect at the end of the frame, so the child count and child indices stay
      // valid while this loop runs.
      for (int j = 0;j < childCount;j++)
      {
        GameObject child = rootObj.GetChild(j).gameObject;
        Destroy(child);
      }
    }
  }
}

using UnityEngine;

/// <summary>
/// The pooling scheme of ItemManager and GimickManager, shared by the managers written after them:
/// one root per type under the manager, a deactivated child reused before a new instance.
/// </summary>
public abstract class PooledObjectManager<T> : SingletonMonoBehaviour<T> where T : MonoBehaviour
{
  private GameObject[] m_Prefabs;
  private GameObject[] m_RootObject;

  /// <summary>
  /// One prefab path per type, in the order of the manager's enum.
  /// </summary>
  protected abstract string[] PrefabPaths { get; }

  void Awake()
  {
    string[] paths = PrefabPaths;
    m_Prefabs = new GameObject[paths.Length];
    m_RootObject = new GameObject[paths.Length];
    for (int i = 0;i < paths.Length;i++)
    {
      m_Prefabs[i] = Resources.Load(paths[i]) as GameObject;
      m_RootObject[i] = new GameObject("Root_" + m_Prefabs[i].name);
      m_RootObject[i].transform.parent = transform;
    }
  }

  /// <summary>
  /// The first inactive child of the type's root, still inactive, or a new instance under it.
  /// </summary>
  protected GameObject Create(int index)
  {
    Transform rootObj = m_RootObject[index].transform;
    int childCount = rootObj.childCount;
    for (int i = 0;i < childCount;i++)
    {
      GameObject child = rootObj.GetChild(i).gameObject;
      if (child.activeSelf == false)
      {
        return child;
      }
    }

    GameObject newIns = Instantiate(m_Prefabs[index]);
    newIns.transform.parent = rootObj;

    return newIns;
  }

  /// <summary>
  /// Places a pooled SpawnedObject, faces it and records the spawner that owns it.
  /// </summary>
  protected GameObject CreateSpawned(int index, Vector3 position, bool dirRight, ObjectSpawner spawn)
  {
    GameObject obj = Create(index);
    obj.transform.localScale = Vector3.one;
    SpawnedObject spawnedObj = obj.GetComponent<SpawnedObject>();
    spawnedObj.Create(position, dirRight);

    spawnedObj.SetSpawnObject(spawn);
    return obj;
  }

  public void KillAll()
  {
    if (m_RootObject == null)
    {
      return;
    }

    // ルートオブジェクト以下の子オブジェクト全て破棄
    foreach (GameObject root in m_RootObject)
    {
      foreach (Transform child in root.transform)
      {
        Destroy(child.gameObject);
      }
    }
  }
}

using UnityEngine;

/// <summary>
/// Pools the hero's attacks; each AttackType gets its own root and prefab.
/// </summary>
public class AttackManager : PooledObjectManager<AttackManager>
{
  public enum AttackType
  {
    ATK_WIND_SLASH = 0,

    ATK_MAX,
  }

  static readonly string[] PREFAB_PATH =
  {
    "Prefabs/Attacks/WindSlash",
  };

  protected override string[] PrefabPaths { get { return PREFAB_PATH; } }

  public void CreateAtk(AttackType eType, Vector3 position, Vector3 velocity, bool isTurn)
  {
    GameObject atk = Create((int)(eType));
    atk.GetComponent<AttackObject>().Create(position, velocity, isTurn);
  }
}

/*
 * Loads one pooled prefab per EnemyType and hands enemies out through CreateEnemy, which passes
 * the type's index, position, facing and spawner on to the shared CreateSpawned.
 */
using UnityEngine;

/// <summary>
/// Pools the enemies; each EnemyType gets its own root and prefab.
/// </summary>
public class EnemyManager : PooledObjectManager<EnemyManager>
{
  public enum EnemyType
  {
    ENEMY_WALKING_PAMPKIN = 0,
    ENEMY_FLYING_PAMPKIN_DOWN,
    ENEMY_FLYING_PAMPKIN_UP,
    ENEMY_TOWER_PAMPKIN_MIN,
    ENEMY_TOWER_PAMPKIN,
    ENEMY_JUMP_PAMPKIN,
    ENEMY_JUMP_CONE_PAMPKIN,
    ENEMY_BULLET,

    ENEMY_MAX,
  }

  /// <summary>
  /// Indexed by EnemyType value, so this holds one path per value before ENEMY_MAX, eight in all,
  /// in enum order.
  /// </summary>
  static readonly string[] PREFAB_PATH =
  {
    "Prefabs/Enemies/WalkingPampkin",
    "Prefabs/Enemies/FlyingPampkinDown",
    "Prefabs/Enemies/FlyingPampkinUp",
    "Prefabs/Enemies/TowerPampkinMin",
    "Prefabs/Enemies/TowerPampkin",
    "Prefabs/Enemies/JumpPampkin",
    "Prefabs/Enemies/JumpConePampkin",
    "Prefabs/Enemies/Bullet",
  };

  protected override string[] PrefabPaths { get { return PREFAB_PATH; } }

  public GameObject CreateEnemy(EnemyType eType, Vector3 position, bool dirRight, ObjectSpawner spawn)
  {
    return CreateSpawned((int)(eType), position, dirRight, spawn);
  }
}

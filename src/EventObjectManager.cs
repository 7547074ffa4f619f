/*
 * Pools every event object under one enum: seven talking actors, nine area exits and four stage
 * hazards. CreateActor turns a type into its index and passes it, with position, facing and
 * spawner, to the shared CreateSpawned. The prefab for each type is found by that index in
 * PREFAB_PATH.
 */
using UnityEngine;

/// <summary>
/// Pools the event objects: talking characters, area exits and hazards.
/// </summary>
public class EventObjectManager : PooledObjectManager<EventObjectManager>
{
  public enum EventObjectType
  {
    ACTOR_KATE_START = 0,
    ACTOR_KATE_FUU,
    ACTOR_KATE_DO,
    ACTOR_KATE_HOLE,
    ACTOR_KATE_PILLAR_HALL,
    ACTOR_SHOP_KONBU,
    ACTOR_SHOP_NEGI,
    AREA_CHANGE_0,
    AREA_CHANGE_1,
    AREA_CHANGE_2,
    AREA_CHANGE_3,
    AREA_CHANGE_4,
    AREA_CHANGE_5,
    AREA_CHANGE_6,
    AREA_CHANGE_7,
    AREA_CHANGE_8,
    STAGE_MAP_START,
    STAGE_MAP_MID,
    STAGE_MAP_END,
    STAGE_MAP_BALL,

    EVENT_OBJECT_MAX,
  }

  /// <summary>
  /// One path per EventObjectType value before EVENT_OBJECT_MAX, twenty in all, kept in enum order
  /// because the index picks the path.
  /// </summary>
  static readonly string[] PREFAB_PATH =
  {
    "Prefabs/Actors/ActorKateStart",
    "Prefabs/Actors/ActorKateFuu",
    "Prefabs/Actors/ActorKateDo",
    "Prefabs/Actors/ActorKateHole",
    "Prefabs/Actors/ActorKatePillarHall",
    "Prefabs/Actors/ActorShopKonbu",
    "Prefabs/Actors/ActorShopNegi",
    "Prefabs/AreaChange/AreaChange0",
    "Prefabs/AreaChange/AreaChange1",
    "Prefabs/AreaChange/AreaChange2",
    "Prefabs/AreaChange/AreaChange3",
    "Prefabs/AreaChange/AreaChange4",
    "Prefabs/AreaChange/AreaChange5",
    "Prefabs/AreaChange/AreaChange6",
    "Prefabs/AreaChange/AreaChange7",
    "Prefabs/AreaChange/AreaChange8",
    "Prefabs/AreaChange/StageMapStart",
    "Prefabs/AreaChange/StageMapMid",
    "Prefabs/AreaChange/StageMapEnd",
    "Prefabs/AreaChange/StageMapBall",
  };

  protected override string[] PrefabPaths { get { return PREFAB_PATH; } }

  /// <summary>
  /// Spawner-driven creation: the type's index selects its pooled prefab, and CreateSpawned gets
  /// position, facing and spawner as given.
  /// </summary>
  public GameObject CreateActor(EventObjectType eType, Vector3 position, bool dirRight, ObjectSpawner spawn)
  {
    return CreateSpawned((int)(eType), position, dirRight, spawn);
  }
}

using UnityEngine;

/// <summary>
/// Pools the short-lived effects; each EffectType gets its own root and prefab.
/// </summary>
public class EffectManager : PooledObjectManager<EffectManager>
{
  public enum EffectType
  {
    EFFECT_SMOKE = 0,
    EFFECT_BLUR,
    EFFECT_DEAD,
    EFFECT_MUZZLE,
    EFFECT_BULLET_HIT,
    EFFECT_SLASH_HIT,
    EFFECT_FAIRY,

    EFFECT_MAX,
  }

  static readonly string[] PREFAB_PATH =
  {
    "Prefabs/Effects/Smoke",
    "Prefabs/Effects/Blur",
    "Prefabs/Effects/DeadFragment",
    "Prefabs/Effects/Muzzle",
    "Prefabs/Effects/BulletHit",
    "Prefabs/Effects/SlashHit",
    "Prefabs/Effects/FairyParticle",
  };

  protected override string[] PrefabPaths { get { return PREFAB_PATH; } }

  public GameObject CreateEffect(EffectType eType, Vector3 position, bool dirRight, bool isAnimation)
  {
    GameObject effect = Create((int)(eType));
    // Faces like the hero's sprite: an x scale of -1 faces right.
    effect.transform.localScale = new Vector3(dirRight ? -1.0f : 1.0f, 1.0f, 1.0f);
    effect.GetComponent<GameEffectObject>().Create(position);

    SpriteAnimation anim = effect.GetComponent<SpriteAnimation>();
    if (isAnimation && anim != null)
    {
      anim.Reset();
    }
    return effect;
  }
}

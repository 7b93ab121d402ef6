/*
 * Shows pooled effects (blood, blown-off parts, sparks, explosions). An effect is found by the
 * first part of its pool's name, which is the effect's key or the name of the PhysicMaterial a
 * hit zone holds; it plays at the given place and goes back to its pool after a while.
 */
using System;
using System.Collections;
using UnityEngine;
using Smooth.Pools;

public class EffectManager : Singleton<EffectManager>
{
    const float Lifetime = 3f;

    public void InstantiateEffect(PhysicMaterial material, Vector3 position, Vector3 direction, Transform parent = null, float scale = 1f)
    {
        if (material != null) InstantiateEffect(material.name, position, direction, parent, scale);
    }

    public void InstantiateEffect(string key, Vector3 position, Vector3 direction, Transform parent = null, float scale = 1f)
    {
        Pool<GameObject> pool = Array.Find(Pools.Effects.EffectPools, p => p.name.Split('_')[0] == key);
        if (pool == null) return;
        GameObject effect = pool.Borrow();
        if (parent != null) effect.transform.SetParent(parent);
        effect.transform.position = position;
        effect.transform.rotation = Quaternion.LookRotation(direction);
        if (scale != 1f) effect.transform.localScale = Vector3.one * scale;
        effect.SetActive(true);
        StartCoroutine(Return(pool, effect));
    }

    IEnumerator Return(Pool<GameObject> pool, GameObject effect)
    {
        yield return new WaitForSeconds(Lifetime);
        pool.Release(effect);
    }
}

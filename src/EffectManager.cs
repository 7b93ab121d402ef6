using UnityEngine;

public class EffectManager : Singleton<EffectManager>
{
    public void InstantiateEffect(PhysicMaterial material, Vector3 position, Vector3 direction, Transform parent = null, float scale = 1f) { }
    public void InstantiateEffect(string key, Vector3 position, Vector3 direction, Transform parent = null, float scale = 1f) { }
}

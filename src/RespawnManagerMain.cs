using UnityEngine;

public class RespawnManagerMain : Singleton<RespawnManagerMain>, IRespawner
{
    public bool Mob { get; set; }
    public bool IsSpawn { get { return false; } }

    public void Spawn(SpawnPoint point) { }
    public void Spawn(SpawnPoint point, string name) { }
    public void SpawnRemove(SpawnPoint point) { }
    public void Despawn(params AI_Agent_Enemy[] agents) { }
    public void SpawnMob(SpawnPoint point) { }
    public void MobQueueAdd(SpawnPoint point) { }
    public void StartSpawn() { }
    public void StopSpawn() { }
    public void ArenaOn() { }
    public void ArenaOff() { }
}

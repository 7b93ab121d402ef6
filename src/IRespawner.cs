/// <summary>
/// Zombie spawn contract: spawning at points, optionally by name, queueing mobs, despawning any
/// number of enemies, and switching spawning and arena mode.
/// </summary>
public interface IRespawner
{
    bool Mob { get; set; }
    bool IsSpawn { get; }
    void Spawn(SpawnPoint point);
    void Spawn(SpawnPoint point, string name);
    void SpawnRemove(SpawnPoint point);
    void Despawn(params AI_Agent_Enemy[] agents);
    void SpawnMob(SpawnPoint point);
    void MobQueueAdd(SpawnPoint point);
    void StartSpawn();
    void StopSpawn();
    void ArenaOn();
    void ArenaOff();
}

/*
 * The game's levels, read from the shipped Levels data file. LoadLevel makes a level current and
 * loads its scene; CompleteLevel marks the current level completed and saves it.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Levels_Manager : Singleton<Levels_Manager>
{
    [Serializable]
    public class Level
    {
        public string ID;
        public string Name;
        public string NextLevelID;
        /// <summary>
        /// The level that must be completed first; empty when the level is open from the start.
        /// </summary>
        public string UnlockID;
        public Sprite Icon;
        public bool Locked;
        public bool isArena;
    }

    public List<Level> Levels = new List<Level>();
    public Level currentLevel;

    private void InitOnAwake()
    {
        Levels = JsonSerializer.Deserialize<List<Level>>(Resources.Load<TextAsset>("Levels").text,
            new JsonSerializerOptions { IncludeFields = true });
        currentLevel = GetLevelByID(SceneManager.GetActiveScene().name) ?? Levels[0];
    }

    public Level GetLevelByID(string id)
    {
        return Levels.Find(level => level.ID == id);
    }

    /// <summary>
    /// The next start of the level begins from its beginning.
    /// </summary>
    public void ClearCheckpoint(string id)
    {
        PlayerBinaryDataManager.GetLevelData(id).Checkpoints.Clear();
        PlayerBinaryDataManager.SaveBinaryPrefs();
    }

    public void LoadLevel(string id)
    {
        currentLevel = GetLevelByID(id);
        SceneManager.LoadScene(id);
    }

    /// <summary>
    /// A completed level earns three stars and keeps them.
    /// </summary>
    public void CompleteLevel()
    {
        LevelData data = PlayerBinaryDataManager.GetLevelData(currentLevel.ID);
        data.isCompleted = true;
        data.Stars = 3;
        PlayerBinaryDataManager.SaveBinaryPrefs();
    }
}

/*
 * Exercises saved data, localisation, levels, achievements and light probes through their public
 * calls. Persistence tests change values, save or complete a level, then call ReloadSavedData so
 * the next read comes from the file and not from memory. Default tests read values that were never
 * written. Localisation and level tests go through the shared singletons, and the light-probe test
 * round-trips spherical harmonics through a flat float array.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;

public class DataTests : GameTest
{
    [Fact]
    public void SavedDataSurvivesARestart()
    {
        // One value is changed in each of the player, settings, weapon and level sections, so the
        // reload checks that every section reached the file.
        PlayerBinaryDataManager.PlayerData.XP = 420;
        PlayerBinaryDataManager.SettingsData.AutoFire = false;
        PlayerBinaryDataManager.WeaponsData.SetSight("weapon_ar_scarh", (int)Weapon.SightType.acog);
        PlayerBinaryDataManager.WeaponsData.SetLaser("weapon_ar_scarh", true);
        PlayerBinaryDataManager.GetLevelData("Level_1").isCompleted = true;
        PlayerBinaryDataManager.SaveBinaryPrefs();

        // Without this step the asserts would read the same in-memory objects and would pass even
        // if nothing had been written.
        ReloadSavedData();

        Assert.Equal(420, PlayerBinaryDataManager.PlayerData.XP);
        Assert.False(PlayerBinaryDataManager.SettingsData.AutoFire);
        Assert.Equal((int)Weapon.SightType.acog, PlayerBinaryDataManager.WeaponsData.GetSight("weapon_ar_scarh"));
        Assert.True(PlayerBinaryDataManager.WeaponsData.GetLaser("weapon_ar_scarh"));
        Assert.True(PlayerBinaryDataManager.GetLevelData("Level_1").isCompleted);
    }

    [Fact]
    public void UnsavedWeaponChoicesAndUnplayedLevelsHaveTheirDefaults()
    {
        // Nothing was saved for this weapon, so the test expects -999 for its sight, no silencer
        // and the default light weapon.
        Assert.Equal(-999, PlayerBinaryDataManager.WeaponsData.GetSight("weapon_mg_l86a1"));
        Assert.False(PlayerBinaryDataManager.WeaponsData.GetSilencer("weapon_mg_l86a1"));
        Assert.Equal(IAPid.defaultLightWeapon.ToString(), PlayerBinaryDataManager.WeaponsData.LightWeapon);
        LevelData level = PlayerBinaryDataManager.GetLevelData("Level_3");
        // An unplayed level is expected to hold exactly one checkpoint, with ID -1, and -1 stars;
        // Single fails on none or several.
        Assert.Equal(-1, level.Checkpoints.Single().CheckpointID);
        Assert.Equal(-1, level.Stars);
    }

#pragma warning disable CS0618
    [Fact]
    public void LegacyGettersStoreTheirDefaults()
    {
        Assert.Equal(IAPid.defaultHeavyWeapon.ToString(), PlayerDataManager.HeavyWeapon);
        Assert.True(PlayerDataManager.Tutorial);
        Assert.Equal(-999, PlayerDataManager.GetScope("weapon_ar_scarh"));
        Assert.True(ObscuredPrefs.HasKey("HeavyWeapon"));
        // The tutorial default is read back as the int 1 through plain PlayerPrefs, while the
        // sight default is stored in ObscuredPrefs under the weapon id plus "_sight".
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial"));
        Assert.Equal(-999, ObscuredPrefs.GetInt("weapon_ar_scarh_sight"));
    }
#pragma warning restore CS0618

    [Fact]
    public void KeysAreLocalisedAndUnknownKeysComeBackUnchanged()
    {
        var localization = Singleton<LocalizationManager>.GetInstance();
        // Keys are written in angle brackets; text with no table entry comes back exactly as
        // given.
        Assert.Equal("OK", localization.Localize("<OK>"));
        Assert.True(localization.HasLocalization("<TipMove>"));
        Assert.False(localization.HasLocalization("Hello there"));
        Assert.Equal("Hello there", localization.Localize("Hello there"));
    }

    [Fact]
    public void ALanguageTheTableLacksFallsBackToEnglish()
    {
        // The lookup under German is expected to give the English text.
        Application.systemLanguage = SystemLanguage.German;
        try
        {
            Assert.Equal("Back", Singleton<LocalizationManager>.GetInstance().Localize("<Back>"));
        }
        finally
        {
            // Restored even when the assert fails, so later tests still see English.
            Application.systemLanguage = SystemLanguage.English;
        }
    }

    [Fact]
    public void LoadingALevelMakesItCurrentAndCompletingItSavesStars()
    {
        var levels = Singleton<Levels_Manager>.GetInstance();
        // Level_2 is unlocked by Level_1.
        Assert.Equal("Level_1", levels.GetLevelByID("Level_2").UnlockID);

        levels.LoadLevel("Level_2");
        // The scene switch is only checked after one frame has run.
        Frames(1);
        Assert.Equal("Level_2", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.Equal("Level_2", levels.currentLevel.ID);

        levels.CompleteLevel();
        // Dropping the in-memory data proves that CompleteLevel wrote completion and 3 stars to
        // the file.
        ReloadSavedData();
        LevelData data = PlayerBinaryDataManager.GetLevelData("Level_2");
        Assert.True(data.isCompleted);
        Assert.Equal(3, data.Stars);
    }

    [Fact]
    public void ClearingACheckpointStartsTheLevelFromItsBeginning()
    {
        // This checkpoint is set in memory only, so the reload shows that ClearCheckpoint both
        // reset it and saved.
        PlayerBinaryDataManager.GetLevelData("Level_1").Checkpoints[0].CheckpointID = 2;
        Singleton<Levels_Manager>.GetInstance().ClearCheckpoint("Level_1");
        ReloadSavedData();
        Assert.Equal(-1, PlayerBinaryDataManager.GetLevelData("Level_1").Checkpoints.Single().CheckpointID);
    }

    [Fact]
    public void AchievementsListFillsItsListsFromTheEnums()
    {
        // Creating the asset is expected to fill its lists with one entry per enum value, in enum
        // order.
        var list = ScriptableObject.CreateInstance<AchievementsList>();
        Assert.Equal(System.Enum.GetValues(typeof(AchievementListZD1)).Length, list.AchievementsZD1.Count);
        Assert.Equal("I do not know when i die", list.AchievementsZD1[0].Name);
        Assert.Equal(AchievementListZD2.achievement_arena_survivor, list.AchievementsZD2[0].ID);
    }

    [Fact]
    public void LightProbesRoundTripThroughFloats()
    {
        // Each SphericalHarmonicsL2 holds 3 colour channels of 9 coefficients, 27 floats, so two
        // probes flatten to 54; coefficient [2, 8] is the last of probe 1, index 27 + 26 = 53.
        var probes = new SphericalHarmonicsL2[2];
        probes[1][2, 8] = 0.5f;
        probes[0][0, 0] = 1.5f;
        float[] flat = Serializer.SerializeSH(probes);
        Assert.Equal(54, flat.Length);
        Assert.Equal(0.5f, flat[53]);
        SphericalHarmonicsL2[] back = Serializer.DeSerializeSH(flat);
        Assert.Equal(1.5f, back[0][0, 0]);
        Assert.Equal(0.5f, back[1][2, 8]);
    }
}

/*
 * Central service selector. Each Current field names a provider, and the matching property maps it
 * to a singleton instance on every read, returning null for an unmapped value. InitOnAwake fixes
 * the selections: file logger, mediated ads, Unity analytics and shop, and GameSparks for
 * leaderboards, player services and achievements. It then logs each chosen type along with its
 * scene object, initializes analytics, reports the main-menu view and initializes the shop. Other
 * code reaches services only through these properties, so changing a Current field switches every
 * later caller at once.
 */
using UnityEngine;

public class Dispather : Singleton<Dispather>
{
    public enum Loggers
    {
        Debug = 0,
        File = 1,
        Network = 2,
    }

    public enum Respawners
    {
        ZD2 = 0,
        ZD1 = 1,
    }

    public enum AdProviders
    {
        Mediator = 0,
        Admob = 1,
        Unity = 2,
        Dummy = 3,
    }

    public enum AnalyticsEngines
    {
        Unity = 0,
        Dummy = 1,
    }

    public enum PlayerServicesProviders
    {
        GameSparks = 0,
        Dummy = 1,
    }

    public enum LeaderboardsProviders
    {
        GameSparks = 0,
        Dummy = 1,
    }

    public enum AchievementsProviders
    {
        GameSparks = 0,
        Dummy = 1,
    }

    public enum ShopEngines
    {
        Unity = 0,
        Dummy = 1,
    }

    public Respawners CurrentRespawner;

    /// <summary>
    /// Values set in the editor are overwritten by InitOnAwake.
    /// </summary>
    public AdProviders CurrentAd;
    public AnalyticsEngines CurrentAnalytics;
    public LeaderboardsProviders CurrentLeaderboards;
    /// <summary>
    /// This Network default is replaced by File in InitOnAwake.
    /// </summary>
    public Loggers CurrentLogger = Loggers.Network;
    public PlayerServicesProviders CurrentPlayerServices;
    public AchievementsProviders CurrentAchievements;
    public ShopEngines CurrentShop;
    /// <summary>
    /// Languages that the Shop property compares against Application.systemLanguage.
    /// </summary>
    public SystemLanguage[] AllowedCountries =
    {
        SystemLanguage.Arabic,
        SystemLanguage.Bulgarian,
        SystemLanguage.Catalan,
        SystemLanguage.Czech,
        SystemLanguage.Danish,
        SystemLanguage.Dutch,
        SystemLanguage.English,
        SystemLanguage.Estonian,
        SystemLanguage.Faroese,
        SystemLanguage.Finnish,
        SystemLanguage.French,
        SystemLanguage.German,
        SystemLanguage.Greek,
        SystemLanguage.Hebrew,
        SystemLanguage.Icelandic,
        SystemLanguage.Italian,
        SystemLanguage.Japanese,
        SystemLanguage.Latvian,
        SystemLanguage.Lithuanian,
        SystemLanguage.Norwegian,
        SystemLanguage.Polish,
        SystemLanguage.Romanian,
        SystemLanguage.Russian,
        SystemLanguage.SerboCroatian,
        SystemLanguage.Slovak,
        SystemLanguage.Slovenian,
        SystemLanguage.Spanish,
        SystemLanguage.Swedish,
        SystemLanguage.Turkish,
    };

    protected void InitOnAwake()
    {
        // The selections are set before the log lines below, because each log line reads a
        // property that depends on them.
        CurrentLogger = Loggers.File;

        CurrentAd = AdProviders.Mediator;
        CurrentAnalytics = AnalyticsEngines.Unity;
        CurrentLeaderboards = LeaderboardsProviders.GameSparks;
        CurrentPlayerServices = PlayerServicesProviders.GameSparks;
        CurrentAchievements = AchievementsProviders.GameSparks;
        CurrentShop = ShopEngines.Unity;
        CurrentRespawner = Respawners.ZD1;

        // Passing the found object as the log context lets the editor highlight it;
        // FindObjectOfType gives null when the type has no instance in the scene.
        Debug.Log("Respawner - " + Respawner.GetType() + "\n\n", FindObjectOfType(Respawner.GetType()));
        Debug.Log("Logger - " + Logger.GetType() + "\n\n", FindObjectOfType(Logger.GetType()));
        Debug.Log("Ad -" + Ad.GetType() + "\n\n", FindObjectOfType(Ad.GetType()));
        Debug.Log("Analytics - " + Analytics.GetType() + "\n\n", FindObjectOfType(Analytics.GetType()));
        Debug.Log("Leaderboards - " + Leaderboards.GetType() + "\n\n", FindObjectOfType(Leaderboards.GetType()));
        Debug.Log("PlayServices - " + PlayerServices.GetType() + "\n\n",
                 FindObjectOfType(PlayerServices.GetType()));
        Debug.Log("Achievements - " + Achievements.GetType() + "\n\n", FindObjectOfType(Achievements.GetType()));
        Debug.Log("Shop - " + Shop.GetType() + "n\n", FindObjectOfType(Shop.GetType()));
        Debug.Log("Signals - " + Signal.GetType() + "\n\n", FindObjectOfType(Signal.GetType()));

        Analytics.Init();
        Analytics.SendView("Main Menu");
        Shop.Init();
    }

    #region Preparation

    /// <summary>
    /// Resolved on each read and never cached, so it follows later changes to CurrentRespawner; the
    /// same holds for every property below.
    /// </summary>
    public IRespawner Respawner
    {
        get
        {
            switch (CurrentRespawner)
            {
                case Respawners.ZD2:
                    return Singleton<RespawnManagerMain>.GetInstance();
                case Respawners.ZD1:
                    return Singleton<RespawnManagerMain>.GetInstance();
            }

            return null;
        }
    }

    /// <summary>
    /// Returns null for an unmapped value; callers such as the achievement classes call WriteLog on
    /// the result directly.
    /// </summary>
    public ILogger Logger
    {
        get
        {
            switch (CurrentLogger)
            {
                case Loggers.Debug:
                    return Singleton<DebugLogger>.GetInstance();
                case Loggers.File:
                    return Singleton<FileLogger>.GetInstance();
                case Loggers.Network:
                    return Singleton<NetworkLogger>.GetInstance();
            }

            return null;
        }
    }

    /// <summary>
    /// Mediator returns AdMediator, which itself splits its work between the AdMob and Unity
    /// providers.
    /// </summary>
    public IAdProvider Ad
    {
        get
        {
            switch (CurrentAd)
            {
                case AdProviders.Admob:
                    return Singleton<NativeAdmobProvider>.GetInstance();
                case AdProviders.Dummy:
                    return Singleton<DummyAdProvider>.GetInstance();
                case AdProviders.Mediator:
                    return Singleton<AdMediator>.GetInstance();
                case AdProviders.Unity:
                    return Singleton<UnityAdProvider>.GetInstance();
            }

            return null;
        }
    }

    public IAnalytics Analytics
    {
        get
        {
            switch (CurrentAnalytics)
            {
                case AnalyticsEngines.Dummy:
                    return Singleton<DummyAnalytics>.GetInstance();
                case AnalyticsEngines.Unity:
                    return Singleton<UnityAnalytics>.GetInstance();
            }
            return null;
        }
    }

    public ILeaderboadrs Leaderboards
    {
        get
        {
            switch (CurrentLeaderboards)
            {
                case LeaderboardsProviders.Dummy:
                    return Singleton<DummyLeaderboards>.GetInstance();
                case LeaderboardsProviders.GameSparks:
                    return Singleton<GameSparksLeaderboards>.GetInstance();
            }

            return null;
        }
    }

    public IPlayerServices PlayerServices
    {
        get
        {
            switch (CurrentPlayerServices)
            {
                case PlayerServicesProviders.Dummy:
                    return Singleton<DummyPlayServices>.GetInstance();
                case PlayerServicesProviders.GameSparks:
                    return Singleton<GameSparksServices>.GetInstance();
            }

            return null;
        }
    }

    public IAchievements Achievements
    {
        get
        {
            switch (CurrentAchievements)
            {
                case AchievementsProviders.Dummy:
                    return Singleton<DummyAchievements>.GetInstance();
                case AchievementsProviders.GameSparks:
                    return Singleton<GameSparksAchievements>.GetInstance();
            }

            return null;
        }
    }

    /// <summary>
    /// Shops come from SingletonShop rather than Singleton, unlike the other services.
    /// </summary>
    public IShop Shop
    {
        get
        {
            switch (CurrentShop)
            {
                case ShopEngines.Dummy:
                    return SingletonShop<DummyShop>.GetInstance();
                case ShopEngines.Unity:

                    bool flag = false;
                    foreach (SystemLanguage systemLanguage in AllowedCountries)
                        if (Application.systemLanguage == systemLanguage)
                            flag = true;

                    if (flag) return SingletonShop<UnityGSShop>.GetInstance();
                    return SingletonShop<UnityShop>.GetInstance();
            }

            return null;
        }
    }

    /// <summary>
    /// Signals has no selector and always resolves to the Signals singleton.
    /// </summary>
    public ISignals Signal
    {
        get { return Singleton<Signals>.GetInstance(); }
    }

    #endregion
}

/*
 * Player services on GameSparks. Login and Register use the user name, password (and player name)
 * saved in PlayerData; a success saves the server's user id and display name, dispatches
 * GS_AuthentificationDone or GS_RegistrationDone and raises Connected, a failure passes the
 * localised error text to AuthentificationError or RegisterError. Events go out as LogEventRequests.
 */
using System;
using System.Collections.Generic;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;

public class GameSparksServices : Singleton<GameSparksServices>, IPlayerServices
{
    public Action Connected { get; set; }
    public Action Disconnected { get; set; }
    public Action<string> AuthentificationError;
    public Action<string> RegisterError;

    private bool _connected;

    public bool ConnectedNow { get { return _connected; } }
    public bool Available { get { return GS.Available; } }

    public bool AlreadyConnected() { return _connected; }

    /// <summary>
    /// A session the server already holds (Google Play connect) is taken up as it is.
    /// </summary>
    public void Login()
    {
        if (GS.Authenticated)
        {
            new AccountDetailsRequest().Send(r => SignedIn(r, r.UserId, r.DisplayName, Signal.GS_AuthentificationDone, AuthentificationError));
            return;
        }
        new AuthenticationRequest()
            .SetUserName(PlayerBinaryDataManager.PlayerData.UserName)
            .SetPassword(PlayerBinaryDataManager.PlayerData.PlayerPass)
            .Send(r => SignedIn(r, r.UserId, r.DisplayName, Signal.GS_AuthentificationDone, AuthentificationError));
    }

    public void Register()
    {
        new RegistrationRequest()
            .SetUserName(PlayerBinaryDataManager.PlayerData.UserName)
            .SetPassword(PlayerBinaryDataManager.PlayerData.PlayerPass)
            .SetDisplayName(PlayerBinaryDataManager.PlayerData.PlayerName)
            .Send(r => SignedIn(r, r.UserId, r.DisplayName, Signal.GS_RegistrationDone, RegisterError));
    }

    private void SignedIn(GSTypedResponse response, string id, string name, Signal done, Action<string> error)
    {
        if (response.HasErrors)
        {
            Singleton<Dispather>.GetInstance().Logger.WriteLog(response.Errors.JSON);
            string text = string.Empty;
            foreach (KeyValuePair<string, object> e in response.Errors.BaseData)
                text += Singleton<LocalizationManager>.GetInstance().Localize("<GS_" + e.Key + "_" + e.Value + ">");
            if (error != null) error(text);
            return;
        }
        _connected = true;
        PlayerBinaryDataManager.PlayerData.PlayerID = id;
        PlayerBinaryDataManager.PlayerData.PlayerName = name;
        PlayerBinaryDataManager.SaveBinaryPrefs();
        Singleton<Dispather>.GetInstance().Signal.Dispatch(done);
        if (Connected != null) Connected();
    }

    public void Logout()
    {
        new EndSessionRequest().Send(r => { });
        GS.Reset();
        _connected = false;
        if (Disconnected != null) Disconnected();
    }

    public void LoginLogout()
    {
        if (_connected) Logout();
        else Login();
    }

    /// <summary>
    /// There is no server-side screen: the list the achievements screen shows is reloaded.
    /// </summary>
    public void ShowAchievements()
    {
        Singleton<Dispather>.GetInstance().Achievements.LoadAchievements();
    }

    public string GetPlayerName() { return PlayerBinaryDataManager.PlayerData.PlayerName; }
    public string GetPlayerID() { return PlayerBinaryDataManager.PlayerData.PlayerID; }

    public void Event(string key)
    {
        EventAttributed(key, new Dictionary<string, object>());
    }

    /// <summary>
    /// Whole numbers go out as number attributes, anything else as text.
    /// </summary>
    public void EventAttributed(string key, Dictionary<string, object> attributes)
    {
        LogEventRequest request = new LogEventRequest().SetEventKey(key);
        foreach (KeyValuePair<string, object> a in attributes)
        {
            if (a.Value is int || a.Value is long) request.SetEventAttribute(a.Key, Convert.ToInt64(a.Value));
            else request.SetEventAttribute(a.Key, Convert.ToString(a.Value));
        }
        request.Send(r =>
        {
            if (r.HasErrors) Singleton<Dispather>.GetInstance().Logger.WriteLog(r.Errors.JSON);
        });
    }

    /// <summary>
    /// Reloads the signed-in player's account details (display name) and then calls onRefresh.
    /// </summary>
    public void RefreshUserData(Action onRefresh)
    {
        new AccountDetailsRequest().Send(r =>
        {
            if (r.HasErrors) Singleton<Dispather>.GetInstance().Logger.WriteLog(r.Errors.JSON);
            else PlayerBinaryDataManager.PlayerData.PlayerName = r.DisplayName;
            if (onRefresh != null) onRefresh();
        });
    }

    public void SendLevelStart()
    {
        if (_connected) Event("LevelStart");
    }
}

using System;
using System.Collections.Generic;
using UnityEngine;

public class GameSparksServices : Singleton<GameSparksServices>, IPlayerServices
{
    public Action Connected { get; set; }
    public Action Disconnected { get; set; }
    public Action<string> AuthentificationError;
    public Action<string> RegisterError;

    public bool ConnectedNow { get { return false; } }
    public bool Available { get { return true; } }

    public bool AlreadyConnected() { return false; }
    public void Login() { }
    public void Register() { }
    public void Logout() { }
    public void LoginLogout() { }
    public void ShowAchievements() { }
    public string GetPlayerName() { return string.Empty; }
    public string GetPlayerID() { return string.Empty; }
    public void Event(string key) { }
    public void EventAttributed(string key, Dictionary<string, object> attributes) { }
    public void RefreshUserData(Action onRefresh) { }
    public void SendLevelStart() { }
}

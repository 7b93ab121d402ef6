/*
 * Player account contract, implemented by GameSparksServices: connection state and callbacks,
 * sign-in and sign-out, the player's name and ID, and events with attributes.
 */
using System;
using System.Collections.Generic;

public interface IPlayerServices
{
    Action Connected { get; set; }
    Action Disconnected { get; set; }
    bool ConnectedNow { get; }
    bool AlreadyConnected();
    void Login();
    void Logout();
    void LoginLogout();
    void ShowAchievements();
    string GetPlayerName();
    string GetPlayerID();
    void Event(string key);
    void EventAttributed(string key, Dictionary<string, object> attributes);
}

/*
 * Fake sign-in service. It flips a connected flag after a two-second coroutine delay, raises
 * Connected or Disconnected, and shows the PlayServices loader in the meantime. The player name
 * and id are fixed, and the event methods do nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class DummyPlayServices : Singleton<DummyPlayServices>, IPlayerServices
{

    /// <summary>
    /// Backs both ConnectedNow and AlreadyConnected.
    /// </summary>
    private bool _connectionState;

	public System.Action Connected { get; set; }
	public System.Action Disconnected { get; set; }

    public bool ConnectedNow
    {
        get { return _connectionState; }
    }

	public bool AlreadyConnected()
	{
		return _connectionState;
	}

	public void Login()
    {
        Singleton<PlayServices>.GetInstance().ShowLoader("Dummy login");
        // The handler is attached once, however often Login runs.
        Connected -= HideLoader;
        Connected += HideLoader;
        StartCoroutine(Connecting());
    }

    private IEnumerator Connecting()
    {
        yield return new WaitForSeconds(2f);
        _connectionState = true;
        if (Connected != null)
            Connected();
    }

    public void Logout()
    {
        Singleton<PlayServices>.GetInstance().ShowLoader("Dummy login");
        Disconnected -= HideLoader;
        Disconnected += HideLoader;
        StartCoroutine(Disconnecting());
    }

    private void HideLoader()
    {
        Singleton<PlayServices>.GetInstance().HideLoader();
    }

    private IEnumerator Disconnecting()
    {
        yield return new WaitForSeconds(2f);
        _connectionState = false;
        if (Disconnected != null)
            Disconnected();
    }

    /// <summary>
    /// The flag changes only after the delay, so two calls within those two seconds both take the
    /// same branch.
    /// </summary>
    public void LoginLogout()
    {
        if (_connectionState)
        {
            Logout();
        }
        else
        {
            Login();
        }
    }

    public void ShowAchievements()
    {
        Singleton<Dispather>.GetInstance().Logger.WriteLog("Achievement UI");
    }

	public string GetPlayerName(){
		return "DEV";
	}
	public string GetPlayerID(){
		return "DEV_0101001";
	}

	public void Event(string key){
	}
	public void EventAttributed(string key, Dictionary<string, object> attributes){
	}
}

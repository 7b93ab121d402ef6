/*
 * Signal bus: each Signal keeps its listeners, and Dispatch calls them in the order they were
 * added. A listener may add or remove listeners while it is being called.
 */
using System;
using System.Collections.Generic;

public class Signals : Singleton<Signals>, ISignals
{
    private readonly Dictionary<Signal, List<Action>> listeners = new Dictionary<Signal, List<Action>>();

    public void AddListener(Signal signal, Action listener)
    {
        List<Action> list;
        if (!listeners.TryGetValue(signal, out list))
            listeners[signal] = list = new List<Action>();
        list.Add(listener);
    }

    public void RemoveListener(Signal signal, Action listener)
    {
        List<Action> list;
        if (listeners.TryGetValue(signal, out list))
            list.Remove(listener);
    }

    public void RemoveAllListeners(Signal signal)
    {
        listeners.Remove(signal);
    }

    public void Dispatch(Signal signal)
    {
        List<Action> list;
        if (!listeners.TryGetValue(signal, out list))
            return;
        foreach (Action listener in list.ToArray())
        {
            // The bus lives for the whole run: listeners of objects gone with their scene are dropped.
            if (listener.Target is UnityEngine.Object owner && owner == null)
                list.Remove(listener);
            else
                listener();
        }
    }
}

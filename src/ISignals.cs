/*
 * Event bus keyed by Signal: listeners are added, removed or cleared per value, and Dispatch sends
 * a value.
 */
using System;

public interface ISignals
{
    void AddListener(Signal signal, Action listener);
    void RemoveListener(Signal signal, Action listener);
    void RemoveAllListeners(Signal signal);
    void Dispatch(Signal signal);
}

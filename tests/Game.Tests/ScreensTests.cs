using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ScreensTests : GameTest
{
    [Fact]
    public void Scratch()
    {
        Singleton<Dispather>.GetInstance();
        Singleton<RuntimeUIManager>.GetInstance();
        var logs = new System.Collections.Generic.List<string>();
        Application.logMessageReceived += (c, s, t) => { if (t == LogType.Exception || t == LogType.Error) logs.Add(c + s); };
        Singleton<Dispather>.GetInstance().Signal.Dispatch(Signal.RTUI_OpenEquip);
        Frames(1);
        Assert.Empty(logs);
    }
}

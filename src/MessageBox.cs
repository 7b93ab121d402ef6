/*
 * Queues short on-screen tutorial hints and shows them one at a time, each for its own duration
 * followed by a pause. ShowMessage appends a Message to the list and uses Unity's Invoke to
 * schedule Show for when the queue ahead ends. Show renders the head of the list and schedules
 * Hide, which clears the panels and removes that head. The tip methods each queue one localized
 * hint, once per instance unless forced, and only while the tutorial setting is on. Start waits
 * one second and then queues the opening hints for the current level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Класс всплывающих обучающих подсказок
/// </summary>
public class MessageBox : Singleton<MessageBox>, IDestroyable
{
    /// <summary>
    /// Seconds a hint stays visible, and the gap after it, used when callers give no timing.
    /// </summary>
    private const float DefaultShowTime = 2;
    private const float DefaultDelayTime = 0.3f;

    /// <summary>
    /// Типы подсказок, каждый тип имеет свою графику
    /// </summary>
    public enum MessageType:int
    {
        /// <summary>
        /// In Show, Info, Warning and Done each turn on their own icon object and TextOnly turns
        /// every icon off. Big uses the BigMessage panel instead of Handler.
        /// </summary>
        TextOnly = 0,
        Info,
        Warning,
        Done,
        Big
    }

    /// <summary>
    /// Собственно класс подсказки с текстом,временем и тд
    /// </summary>
    public class Message
    {
        public string MessageText;
        /// <summary>
        /// MessageShowTime is the delay Show passes to Invoke for Hide, while MessageDelayAfter
        /// only feeds the queue end computed in ShowMessage.
        /// </summary>
        public float MessageShowTime;
        public float MessageDelayAfter;
        public MessageType mtype;

        public Message(string MessageText, float MessageShowTime, float MessageDelayAfter, MessageType mtype)
        {
            this.MessageText = MessageText;
            this.MessageShowTime = MessageShowTime;
            this.mtype = mtype;
            this.MessageDelayAfter = MessageDelayAfter;
        }
    }

    /// <summary>
    /// Set for every message, Big ones included, though for Big only the BigMessage panel is turned
    /// on.
    /// </summary>
    public Text UI;
    public GameObject Handler, Info, Warning, Done, BigMessage;
    public Text BigMessageText;

    /// <summary>
    /// One flag per tip method, set when that tip is queued and never cleared here, so each tip
    /// appears once per instance unless forced.
    /// </summary>
    private bool isMoveTipShowed, isStopTipShowed, isAimTipShowed, isFireTipShowed,
                 isSettingsTipShowed, isInteractTipShowed, isMedkitTipShowed,
                 isGrenadeTipShowed, isSilenceTipShowed, isFlashlightTipShowed, isArrowTipShowed;

    /// <summary>
    /// Index 0 is the message on screen, because each Show is timed to run after the previous Hide
    /// has removed the old head.
    /// </summary>
    private List<Message> Messages = new List<Message>();
    /// <summary>
    /// Game time when the last queued message's show time and delay end, and zero before anything
    /// is queued.
    /// </summary>
    private float QueueEnd;

    private static Dictionary<string, int> atk;

    private void Show()
    {
        UI.text = Messages[0].MessageText;
        Info.SetActive(Messages[0].mtype == MessageType.Info);
        Warning.SetActive(Messages[0].mtype == MessageType.Warning);
        Done.SetActive(Messages[0].mtype == MessageType.Done);
        // A Big message shows in its own panel and leaves Handler off. Every other type uses
        // Handler.
        if (Messages[0].mtype != MessageType.Big)
        {
            Handler.SetActive(true);
        }
        else
        {
            BigMessageText.text = Messages[0].MessageText;
            BigMessage.SetActive(true);
        }

        // When the text is exactly one of the strings "1" to "10", the main camera gets a
        // PlaySound message carrying that same string. Any other text plays nothing.
        switch (Messages[0].MessageText)
        {
             case "10" :
                Camera.main.SendMessage("PlaySound", "10");
            break;
            case "9" :
				Camera.main.SendMessage("PlaySound", "9");
            break;
            case "8" :
				Camera.main.SendMessage("PlaySound", "8");
            break;
            case "7" :
				Camera.main.SendMessage("PlaySound", "7");
            break;
            case "6" :
				Camera.main.SendMessage("PlaySound", "6");
            break;
            case "5" :
				Camera.main.SendMessage("PlaySound", "5");
            break;
            case "4" :
				Camera.main.SendMessage("PlaySound", "4");
            break;
            case "3" :
				Camera.main.SendMessage("PlaySound", "3");
            break;
            case "2" :
				Camera.main.SendMessage("PlaySound", "2");
            break;
            case "1" :
				Camera.main.SendMessage("PlaySound", "1");
            break;
        }

        // Hide is timed from now, so the message stays for exactly its own show time.
        Invoke("Hide", Messages[0].MessageShowTime);
    }

    /// <summary>
    /// Both panels are cleared whichever one was used, then the head is dropped so the next Show
    /// finds its message at index 0.
    /// </summary>
    private void Hide()
    {
        BigMessage.SetActive(false);
        Handler.SetActive(false);
        Messages.RemoveAt(0);
    }

    public void ShowMessage(string message, MessageType mtype = MessageType.TextOnly, float timer = DefaultShowTime, float delayafter = DefaultDelayTime)
    {
        // The new message waits until the queue ahead of it has ended, the last one's show time
        // and delay included.
        float wait = Mathf.Max(QueueEnd - Time.time, 0);
        // Example: at Time.time 10 with QueueEnd 0, wait is 0 and QueueEnd becomes 12.3. A second
        // call at 10.5 gets wait 1.8, so it shows at 12.3, and QueueEnd becomes 14.6.
        QueueEnd = Time.time + wait + timer + delayafter;

        // The message is added before Show is scheduled, so the list already holds it when Show
        // runs.
        Messages.Add(new Message(message, timer, delayafter, mtype));
        Invoke("Show", wait);
    }

    /// <summary>
    /// Unity runs an IEnumerator Start as a coroutine. Arena levels get the move tip and others the
    /// stop tip, then the aim, fire, arrow and settings tips queue in that order.
    /// </summary>
    private System.Collections.IEnumerator Start()
    {
        yield return new WaitForSeconds(1);

        if (Levels_Manager.GetInstance().currentLevel.isArena)
        {
            MessageBox.GetInstance().ShowMoveTip();
        }
        else
        {
            MessageBox.GetInstance().ShowStopTip();
        }
        MessageBox.GetInstance().ShowAimTip();
        MessageBox.GetInstance().ShowFireTip();
        MessageBox.GetInstance().ShowArrowTip();
		MessageBox.GetInstance().ShowSettingsTip();
    }

    /// <summary>
    /// When the tutorial setting is off, each tip method returns before setting its flag, so the
    /// tip can still appear later once the setting is on.
    /// </summary>
    private bool isTooltipEnabled()
    {
        return PlayerBinaryDataManager.SettingsData.Tutorial;
    }

    /// <summary>
    /// Each tip method has the same shape: the tutorial check comes first, and force bypasses only
    /// the once-flag, not that check.
    /// </summary>
    public void ShowMoveTip(bool force = false)
    {
        if (!isTooltipEnabled())
            return;
        if (isMoveTipShowed && !force)
            return;
        isMoveTipShowed = true;
        ShowMessage(LocalizationManager.GetInstance().Localize("<TipMove>"),
            MessageType.Info, DefaultShowTime, DefaultDelayTime);
    }

    public void ShowStopTip(bool force = false)
    {
        if (!isTooltipEnabled())
            return;
        if (isStopTipShowed && !force)
            return;
        isStopTipShowed = true;
        ShowMessage(LocalizationManager.GetInstance().Localize("<TipStop>"),
            MessageType.Info, DefaultShowTime, DefaultDelayTime);
    }
	
	public void ShowAimTip(bool force = false)
    {
        if (!isTooltipEnabled())
            return;
        if (isAimTipShowed && !force)
            return;
        isAimTipShowed = true;
        ShowMessage(LocalizationManager.GetInstance().Localize("<TipAim>"),
            MessageType.Info, DefaultShowTime, DefaultDelayTime);
    }

    public void ShowFireTip(bool force = false)
    {
        if (!isTooltipEnabled())
            return;
        if (isFireTipShowed && !force)
            return;
        isFireTipShowed = true;
        // The key is chosen when the tip is queued, so changing AutoFire later does not change a
        // hint already waiting.
        ShowMessage(LocalizationManager.GetInstance().Localize(
            PlayerBinaryDataManager.SettingsData.AutoFire ? "<TipAutoFire>" : "<TipFire>"),
            MessageType.Info, DefaultShowTime, DefaultDelayTime);
    }

    public void ShowSettingsTip(bool force = false)
    {
        if (!isTooltipEnabled())
            return;
        if (isSettingsTipShowed && !force)
            return;
        isSettingsTipShowed = true;
        ShowMessage(LocalizationManager.GetInstance().Localize(
            "<TipSettings>"),
            MessageType.Info, DefaultShowTime, DefaultDelayTime);
        
    }

    /// <summary>
    /// Not queued by Start here, so it appears only when called from elsewhere.
    /// </summary>
    public void ShowInteractTip(bool force = false)
    {
        if (!isTooltipEnabled())
            return;
        if (isInteractTipShowed && !force)
            return;
        isInteractTipShowed = true;
        ShowMessage(LocalizationManager.GetInstance().Localize("<TipInteract>"),
            MessageType.Info, DefaultShowTime, DefaultDelayTime);
        
    }

    public void ShowMedkitTip(bool force = false)
    {
        if (!isTooltipEnabled())
            return;
        if (isMedkitTipShowed && !force)
            return;
        isMedkitTipShowed = true;
        ShowMessage(LocalizationManager.GetInstance().Localize("<TipMedkit>"),
            MessageType.Info, DefaultShowTime, DefaultDelayTime);
        
    }

    public void ShowGrenadeTip(bool force = false)
    {
        if (!isTooltipEnabled())
            return;
        if (isGrenadeTipShowed && !force)
            return;
        isGrenadeTipShowed = true;
        ShowMessage(LocalizationManager.GetInstance().Localize("<TipGrenade>"),
            MessageType.Info, DefaultShowTime, DefaultDelayTime);
        
    }

    /// <summary>
    /// Like the other tips, it uses Info type and the default timings.
    /// </summary>
    public void ShowSilenceTip(bool force = false)
    {
        if (!isTooltipEnabled())
            return;
        if (isSilenceTipShowed && !force)
            return;
        isSilenceTipShowed = true;
        ShowMessage(LocalizationManager.GetInstance().Localize("<TipSilence>"),
            MessageType.Info, DefaultShowTime, DefaultDelayTime);
        
    }

    public void ShowFlashlightTip(bool force = false)
    {
        if (!isTooltipEnabled())
            return;
        if (isFlashlightTipShowed && !force)
            return;
        isFlashlightTipShowed = true;
        ShowMessage(LocalizationManager.GetInstance().Localize("<TipFlashlight>"),
            MessageType.Info, DefaultShowTime, DefaultDelayTime);
        
    }

    public void ShowArrowTip(bool force = false)
    {
        if (!isTooltipEnabled())
            return;
        if (isArrowTipShowed && !force)
            return;
        isArrowTipShowed = true;
        // The localization key is "<TipNavigation>" even though the method and flag use the Arrow
        // name.
        ShowMessage(LocalizationManager.GetInstance().Localize("<TipNavigation>"),
            MessageType.Info, DefaultShowTime, DefaultDelayTime);
        
    }
}

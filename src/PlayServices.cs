using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Owns the loading overlay found in the scene under an object named "Loader".
/// </summary>
public class PlayServices : Singleton<PlayServices>
{
    private const string D = "PlayServices ";

    private GameObject _loader;
    private Text       _message;
    private Slider     _slider;
    private GameObject _tip;




    [SuppressMessage("ReSharper", "ArrangeTypeMemberModifiers")]
	[SuppressMessage("ReSharper", "UnusedMember.Local")]
    private void Awake()
    {
        Init();
    }

    /// <summary>
    /// Expects "Loader" to have a first child with children "Text", "Slider" and "Tips". Without
    /// "Loader", or when the one found is RuntimeUIManager's overlay of the same name, the fields
    /// stay null and later show and hide calls retry.
    /// </summary>
    private void Init()
    {
        var gob = GameObject.Find("Loader");
        if (gob == null || gob.transform.GetChild(0).FindChild("Text") == null)
        {
            return;
        }

        _loader = gob.transform.GetChild(0).gameObject;
        _message = _loader.transform.FindChild("Text").GetComponent<Text>();
        _slider = _loader.transform.FindChild("Slider").GetComponent<Slider>();
        _tip = _loader.transform.FindChild("Tips").gameObject;
    }

    /// <summary>
    /// Only logs creator and delegates to RuntimeUIManager under this object's name. No timeout
    /// starts here.
    /// </summary>
    public void ShowLoader(string creator)
    {
        Debug.Log("Loader - " + creator);

        Singleton<RuntimeUIManager>.GetInstance().BuildLoader(gameObject.name);
    }
    public void ShowLoader(float slidervalue)
    {
        Singleton<Dispather>.GetInstance().Logger.WriteLog("Show loader");

        // Any nonzero value of either sign counts as progress: opaque backdrop, slider and tips.
        // Zero shows the message over a 75% alpha backdrop.
        bool hasSlider = Mathf.Abs(slidervalue) > Mathf.Epsilon;

        if (_loader == null)
        {
            Init();
        }
        if (_loader != null)
        {
            _message.gameObject.SetActive(!hasSlider);
            _loader.SetActive(true);
            _loader.GetComponent<Image>().color = hasSlider
                                                      ? new Color(0f, 0f, 0f, 1f)
                                                      : new Color(0f, 0f, 0f, 0.75f);
        }
        if (_slider != null)
        {
            _slider.gameObject.SetActive(hasSlider);
            _slider.value = slidervalue;
        }
        if (_tip != null && _tip.activeSelf != hasSlider)
        {
            _tip.SetActive(hasSlider);
        }

        // Each call starts another timeout. Repeated shows don't restart the clock, so the
        // earliest pending timeout hides the loader.
        StartCoroutine(LoaderTimeout());
    }
    public void HideLoader()
    {
        Singleton<RuntimeUIManager>.GetInstance().DestroyLoader(gameObject.name);

        Singleton<Dispather>.GetInstance().Logger.WriteLog(D, "Hide Loader");
        // Cancels pending timeouts so none fires after this hide.
        StopAllCoroutines();

        if (_loader == null)
        {
            Init();
        }
        if (_loader != null)
        {
            _loader.SetActive(false);
        }

    }

    private IEnumerator LoaderTimeout()
    {
        // If nothing hides the loader within 20 s, it is hidden anyway.
        yield return new WaitForSeconds(20f);

        Singleton<Dispather>.GetInstance().Logger.WriteLog(D, "Loader Timeout");
        HideLoader();
    }
}

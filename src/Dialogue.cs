/*
 * The dialogue box of the level script: one line at a time with the speaker's portrait. It waits
 * for the player: Next goes to the following step (closing the box after the last line of a run),
 * Skip jumps over the rest of the run.
 */
using UnityEngine;
using UnityEngine.UI;

public class Dialogue : Singleton<Dialogue>
{
    public enum Actors { Player, Radio }

    public GameObject Panel;
    public Text Line;
    /// <summary>
    /// One per Actors value, in its order.
    /// </summary>
    public GameObject[] Portraits;
    public Button NextButton;
    public Button SkipButton;

    private bool isContinue;

    private void Start()
    {
        NextButton.onClick.AddListener(Next);
        SkipButton.onClick.AddListener(Skip);
    }

    public void ShowDialogue(Actors actor, string text, bool isContinue)
    {
        this.isContinue = isContinue;
        Line.text = text;
        for (int i = 0; i < Portraits.Length; i++)
            Portraits[i].SetActive(i == (int)actor);
        Panel.SetActive(true);
    }

    private void Next()
    {
        Panel.SetActive(isContinue);
        Singleton<ScriptEditor>.GetInstance().NextStep();
    }

    private void Skip()
    {
        Panel.SetActive(false);
        Singleton<ScriptEditor>.GetInstance().SkipDialogue();
    }
}

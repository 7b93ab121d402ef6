using UnityEngine;

public class Dialogue : Singleton<Dialogue>
{
    public enum Actors { Player }

    public void ShowDialogue(Actors actor, string text, bool isContinue)
    {
    }
}

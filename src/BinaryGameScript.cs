/*
 * A level's script as it ships in its binary asset: the steps in order and the dialogue lines the
 * ShowDialogue steps point at by index. The shape of GameScript.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class BinaryGameScript
{
    public List<ScriptEditor.Script> Script = new List<ScriptEditor.Script>();
    public List<ScriptEditor.DialogueEntry> Dialogues = new List<ScriptEditor.DialogueEntry>();
}

using System;
using System.Collections.Generic;

[Serializable]
public class BinaryGameScript
{
    public List<ScriptEditor.Script> Script = new List<ScriptEditor.Script>();
    public List<ScriptEditor.DialogueEntry> Dialogues = new List<ScriptEditor.DialogueEntry>();
}

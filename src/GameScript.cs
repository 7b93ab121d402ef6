using System.Collections.Generic;
using UnityEngine;

/** A ScriptabeObject is a way of storing game data outside of a scene.
 *  Create one by right clicking inside the project window and selecting it in the "Create" menu
 */
[CreateAssetMenu]
public class GameScript : ScriptableObject {
	//The level object, containing a list of dialogues
	public List<ScriptEditor.Script> Script = new List<ScriptEditor.Script>();

	//List of all dialogues
	public List<ScriptEditor.DialogueEntry> Dialogues = new List<ScriptEditor.DialogueEntry>();
}

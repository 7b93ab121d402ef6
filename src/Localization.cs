/*
 * Asset pairing a list of languages with entries that map a string ID to localized strings.
 * Nothing here ties each Localized list's length or order to Languages.
 */
using System.Collections.Generic;
using UnityEngine;

/** A ScriptabeObject is a way of storing game data outside of a scene.
 *  Create one by right clicking inside the project window and selecting it in the "Create" menu
 */
[CreateAssetMenu]
[System.Serializable]
public class Localization : ScriptableObject {
	[System.Serializable]
	public class LocalizationEntry {
		public string ID;
		public List<string> Localized;
	}
	
	public List<SystemLanguage> Languages = new List<SystemLanguage>();
	public List<LocalizationEntry> LocalizationDictionary = new List<LocalizationEntry>();
}

/*
 * Asset holding two lists of achievement entries, one per ID enum, each entry with a name,
 * description and icon. When the asset is enabled and either list is empty, both lists are rebuilt
 * from every enum value, with display names derived from the enum names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu]
public class AchievementsList : ScriptableObject {
[Serializable]
public abstract class AchievementEntry {
		public string Name;
		public string Description;
		public Sprite Icon;
	}

	[Serializable]
	public class AchievementEntryZD1 : AchievementEntry {
		public AchievementListZD1 ID;
	}
	[Serializable]
	public class AchievementEntryZD2 : AchievementEntry {
		public AchievementListZD2 ID;
	}

	public List<AchievementEntryZD1> AchievementsZD1 = new List<AchievementEntryZD1>();
	public List<AchievementEntryZD2> AchievementsZD2 = new List<AchievementEntryZD2>();

	void OnEnable() {
		// One empty list triggers a rebuild of both, which discards edits in the other.
		if(AchievementsZD1.Count == 0 || AchievementsZD2.Count == 0) {
			Fill();
		}
	}

	void Fill() {	
		AchievementsZD1.Clear();
		AchievementsZD2.Clear();
		foreach(AchievementListZD1 presetID in Enum.GetValues(typeof(AchievementListZD1))) {
			AchievementEntryZD1 achievementZD1 = new AchievementEntryZD1() {
				ID = presetID,
			};
			string idname = presetID.ToString();
			// Keeps the text after the first underscore, turns the remaining underscores into
			// spaces, then capitalises the first letter, so X_big_win becomes Big win. Without an
			// underscore IndexOf gives -1, so the whole name is kept.
			string name = idname.Substring(idname.IndexOf('_') + 1).Replace('_',' ');
			achievementZD1.Name = name.Substring(0,1).ToUpper() + name.Substring(1);
			AchievementsZD1.Add(achievementZD1);
		}
		foreach(AchievementListZD2 presetID in Enum.GetValues(typeof(AchievementListZD2))) {
			AchievementEntryZD2 achievementZD2 = new AchievementEntryZD2() {
				ID = presetID,
			};
			string idname = presetID.ToString();
			string name = idname.Substring(idname.IndexOf('_') + 1).Replace('_',' ');
			achievementZD2.Name = name.Substring(0,1).ToUpper() + name.Substring(1);
			AchievementsZD2.Add(achievementZD2);
		}
		this.Save();
	}
}

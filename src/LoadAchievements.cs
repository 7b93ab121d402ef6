/*
 * Builds the achievements list on Start. For each AchievementListZD1 value, it looks up the
 * GameSparks achievement whose ShortCode equals the enum name and the local entry with that ID. It
 * clones Template under Template's own parent only when both are found.
 */
using UnityEngine;
using UnityEngine.UI;
using GameSparks.Api.Responses;
using System;

public class LoadAchievements : MonoBehaviour {

    public GameObject Template;
    public UpdatePanelSize sizer;
    public AchievementsList list;

    void Start () {
        foreach (AchievementListZD1 achievement in Enum.GetValues(typeof(AchievementListZD1)))
        {
            ListAchievementsResponse._Achievement gsAchievement = Singleton<GameSparksAchievements>.GetInstance().achievementsList.Find(query => query.ShortCode == achievement.ToString());
            AchievementsList.AchievementEntryZD1 listAchievement = list.AchievementsZD1.Find(query => query.ID == achievement);

            if (gsAchievement != null && listAchievement != null)
            {
                var go = Instantiate(Template);
                go.transform.SetParent(Template.transform.parent);
                AchievementTemplate temp = go.GetComponent<AchievementTemplate>();
                // Progress is always 0 and the date always empty. The lock shows while the
                // achievement is not earned.
                temp.SetAchievementData(gsAchievement.Name, gsAchievement.Description, listAchievement.Icon, 0, !gsAchievement.Earned.Value, String.Empty );
                go.SetActive(true);
            }
            // The panel is resized after every enum value, including values for which no row was
            // made.
            sizer.SetTransform();
        }
            
	}
	
	
}

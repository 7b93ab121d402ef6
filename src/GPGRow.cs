/*
 * Holds one row of the leaderboard table. Init binds the four widgets by the names of the direct
 * children, then SetRow fills them in. A negative score leaves the score text blank. When showrank
 * is set, the score is read as XP and turned into a rank level for the icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class GPGRow : MonoBehaviour
{
    public Text     Position;
    public RankIcon Rank;
    public Text     Name;
    public Text     Score;

    public void Init()
    {
        // Only direct children are searched. A field whose child name isn't found keeps whatever
        // the inspector gave it.
        foreach (Transform child in transform)
        {
            if (child.name == "Position")
            {
                Position = child.gameObject.GetComponent<Text>();
            }
            if (child.name == "Rank")
            {
                Rank = child.gameObject.GetComponent<RankIcon>();
            }
            if (child.name == "Name")
            {
                Name = child.gameObject.GetComponent<Text>();
            }
            if (child.name == "Score")
            {
                Score = child.gameObject.GetComponent<Text>();
            }
        }
    }
    public void SetRow(string position, string name, int score, bool showrank)
    {
        Position.text = position;
        Name.text     = name;
        // Example: -1, as ResetTable in the leaderboard passes, shows an empty score, while 0
        // shows "0".
        Score.text = score < 0 ? string.Empty : score.ToString();

        // Rank 0 falls to the default case in RankIcon, so every pip is hidden.
        Rank.Value = showrank
                         ? Singleton<StatisticsManager>.GetInstance().GetLevelByXP(score)
                         : 0;
    }
}

/*
 * Shows a rank as a row of pip children, and setting Value recolors and recounts them. Values 1 to
 * 25 map to 1 to 5 pips by (value − 1) mod 5 + 1, and any other value shows none. Every shown pip
 * takes the material that StatisticsManager gives for the value.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankIcon : MonoBehaviour
{
    private int _Value;

    public int Value
    {
        get
        {
            return _Value;
        }
        set
        {
            _Value = value;
            UpdateIcon();
        }
    }

	VerticalLayoutGroup layout;

	private void GetLayout()
	{
		if (GetComponent<VerticalLayoutGroup>() != null)
		{
			layout = GetComponent<VerticalLayoutGroup>();
		}
	}

    private void UpdateIcon()
    {
		Material material = Singleton<StatisticsManager>.GetInstance().GetLevelColor(_Value);

		int lvl;

		switch (_Value)
		{
		    case 1:
		    case 6:
		    case 11:
		    case 16:
		    case 21:
		        lvl = 1;
		        break;
		    case 2:
		    case 7:
		    case 12:
		    case 17:
		    case 22:
		        lvl = 2;
		        break;
		    case 3:
		    case 8:
		    case 13:
		    case 18:
		    case 23:
		        lvl = 3;
		        break;
		    case 4:
		    case 9:
		    case 14:
		    case 19:
		    case 24:
		        lvl = 4;
		        break;
		    case 5:
		    case 10:
		    case 15:
		    case 20:
		    case 25:
		        lvl = 5;
		        break;
		    default:
		        lvl = 0;
		        break;
		}


		// Needs a VerticalLayoutGroup on this object, since GetLayout leaves layout null without
		// one.
		if (layout == null)
		{
			GetLayout();
		}


		// Example: 0 or 1 pips gives −20, 2 gives −18, 3 gives −12, and 4 or 5 gives −10.
		layout.spacing = Mathf.Clamp(-30 + (6 * lvl), -20, -10);


		// The first lvl children in order are shown with the material and the rest are hidden.
		// Every shown child needs an SVGImage.
		int x = 0;
		for (int i = 0; i < gameObject.transform.childCount; i ++)
		{
			GameObject child = transform.GetChild(i).gameObject;
			if (x < lvl)
			{
				child.SetActive(true);
				child.GetComponent<SVGImporter.SVGImage>().material = material;
				x++;
			}
			else
			{
				child.SetActive(false);
			}
		}
    }
}

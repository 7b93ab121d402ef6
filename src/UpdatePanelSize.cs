/*
 * Fits a list panel to its children: its height becomes the sum of the active children's heights.
 */
using UnityEngine;

public class UpdatePanelSize : MonoBehaviour
{
    public void SetTransform()
    {
        RectTransform panel = GetComponent<RectTransform>();
        if (panel == null)
            return;
        float height = 0f;
        foreach (Transform child in transform)
        {
            RectTransform rect = child as RectTransform;
            if (rect != null && child.gameObject.activeSelf)
                height += rect.sizeDelta.y;
        }
        panel.sizeDelta = new Vector2(panel.sizeDelta.x, height);
    }
}

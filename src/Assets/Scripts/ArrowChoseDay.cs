/*
 * Resizes this UI element's RectTransform to a fixed 165 by 106 size.
 */
using UnityEngine;

public class ArrowChoseDay : MonoBehaviour
{
    void Start()
    {
        RectTransform rectTransform = GetComponent<RectTransform>();
        rectTransform.sizeDelta = new Vector2(165f, 106f);
    }
}

/*
 * Multiplies this UI element's current scale by the scale field once at start.
 */
using UnityEngine;

public class ScaleMobile : MonoBehaviour
{
    public float scale;

    void Start()
    {
        RectTransform rectTransform = GetComponent<RectTransform>();
        rectTransform.localScale *= scale;
    }
}

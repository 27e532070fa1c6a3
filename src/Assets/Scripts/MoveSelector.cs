/*
 * Shifts this UI element's anchored position once at start, by distanceX horizontally and distance
 * vertically.
 */
using UnityEngine;

public class MoveSelector : MonoBehaviour
{
    public float distance;
    public float distanceX;

    void Start()
    {
        RectTransform rectTransform = GetComponent<RectTransform>();
        Vector2 position = rectTransform.anchoredPosition;
        // Both offsets are added to the existing anchored position rather than replacing it.
        position.y += distance;
        position.x += distanceX;
        rectTransform.anchoredPosition = position;
    }
}

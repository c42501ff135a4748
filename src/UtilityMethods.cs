/*
 * Static helpers: one turns a transform a fraction of the way toward a point each frame, and one
 * places a UI element at a world position's screen pixels.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
 
public static class UtilityMethods {
    public static Quaternion SmoothlyLook(Transform fromTransform, Vector3 toVector3) {
        // Returns early when the positions are equal, because LookRotation would get a zero
        // direction vector.
        if (fromTransform.position == toVector3) {
            return fromTransform.rotation;
        }
        Quaternion quaternion1 = fromTransform.rotation;
        Quaternion quaternion2 = Quaternion.LookRotation(toVector3 - fromTransform.position);
 
        // Covers deltaTime × 10 of the remaining angle per call, about 0.17 at 60 frames per
        // second.
        return (Quaternion.Slerp(quaternion1, quaternion2, Time.deltaTime * 10));
    }
 
    public static void MoveUiElementToWorldPosition(RectTransform rectTransform, Vector3 worldPosition)
    {
        // The value is in screen pixels and is written directly as the element's position.
        Vector2 viewportPoint = Camera.main.WorldToScreenPoint(worldPosition);
        rectTransform.position = viewportPoint;
    }
}

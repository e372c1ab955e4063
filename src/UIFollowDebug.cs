/*
 * Every frame, sets this UI element's anchored position to where the followed transform projects
 * through the main camera, in pixels or viewport units depending on the mode.
 */
using UnityEngine;

public class UIFollowDebug : MonoBehaviour
{
    public Transform following;

    public FollowModes fm;

    void Update()
    {
        Vector2 screenPos = Vector2.zero;
        switch (fm)
        {
            case FollowModes.ScreenPoint:
                // Assigning to Vector2 drops the z depth, so the element still moves when the
                // target is behind the camera.
                screenPos = Camera.main.WorldToScreenPoint(following.position);
                break;
            case FollowModes.ViewportPoint:
                screenPos = Camera.main.WorldToViewportPoint(following.position);
                break;
        }
        (transform as RectTransform).anchoredPosition = screenPos;
    }
}

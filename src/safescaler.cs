/*
 * Fits panel to Screen.safeArea whenever it changes by converting the safe area's pixel rectangle
 * into 0 to 1 anchors.
 */
using UnityEngine;

public class safescaler : MonoBehaviour
{
    public RectTransform panel;
    /// <summary>
    /// All-zero start, so the first Update applies any non-empty safe area.
    /// </summary>
    private Rect lastSafeArea = new Rect(0, 0, 0, 0);

    Rect GetSafeArea()
    {
        return Screen.safeArea;
    }

    void Start()
    {
    }

    /// <summary>
    /// Example on a 1000x2000 screen, safe area at (0,100) sized 1000x1800: anchorMin (0,0.05),
    /// anchorMax (1,0.95).
    /// </summary>
    void ApplySafeArea(Rect area)
    {
        // Convert safe area rectangle from absolute pixels to normalised anchor coordinates
        Vector2 anchorMin = area.position;
        Vector2 anchorMax = area.position + area.size;
        anchorMin.x /= Screen.width;
        anchorMin.y /= Screen.height;
        anchorMax.x /= Screen.width;
        anchorMax.y /= Screen.height;
        panel.anchorMin = anchorMin;
        panel.anchorMax = anchorMax;

		lastSafeArea=area;
    }

    void Update()
    {
		Rect	newSafeArea;

		newSafeArea=GetSafeArea();

        // Checked every frame, so a new safe area, such as after rotation, is applied on the frame
        // it appears.
        if (newSafeArea != lastSafeArea)
		{
            ApplySafeArea(newSafeArea);
		}
    }
}

/*
 * Adds an extension to UIRoot that converts the root's active height into a width in the same UI
 * units, using the screen's aspect ratio.
 */
using UnityEngine;

public static class UIRootExtension {
    public static float ScreenWidth(this UIRoot root) {
        float screenHeight = root.activeHeight;
        // Clamping both screen dimensions to at least 2 keeps the ratio finite. For example, an
        // activeHeight of 720 on a 1920×1080 screen gives a ratio of 0.5625 and a width of 1280.
        float screenRatio = (float)Mathf.Max(2,Screen.height)/Mathf.Max(2, Screen.width);
        return screenHeight/screenRatio;
    }
}

/*
 * The player's input as the touch sticks (or the keyboard) leave it: movement axes, look axes,
 * which sticks are held, and whether input is on. On a touch device the keyboard is off.
 */
using UnityEngine;

public static class InputAxisWrapper
{
    public static bool EnableInput;
    public static bool DisableKeyboardInput = Application.isMobilePlatform;
    public static bool LeftTouch;
    public static bool RightTouch;
    public static float Horizontal;
    public static float Vertical;
    public static float MouseX;
    public static float MouseY;
}

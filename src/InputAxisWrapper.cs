public static class InputAxisWrapper
{
    public static bool EnableInput;
    public static bool DisableKeyboardInput;
    public static bool LeftTouch;
    public static bool RightTouch;
    public static float Horizontal;
    public static float Vertical;
    public static float MouseX;
    public static float MouseY;
}

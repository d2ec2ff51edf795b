// Stands in for the Android native keyboard plug-in's AndroidKeyboard class: its AdditionalOptions,
// kept as set. There is no Android keyboard here.
public static class AndroidKeyboard
{
    public enum InputAdjustType
    {
        SOFT_INPUT_ADJUST_UNSPECIFIED,
        SOFT_INPUT_ADJUST_RESIZE,
        SOFT_INPUT_ADJUST_PAN,
        SOFT_INPUT_ADJUST_NOTHING
    }

    public static class AdditionalOptions
    {
        public static bool fullScreen = true;
        public static bool noSuggestions = false;
        public static InputAdjustType softInputMode = InputAdjustType.SOFT_INPUT_ADJUST_UNSPECIFIED;
    }
}

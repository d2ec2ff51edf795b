// Stand-in for Unity's immediate-mode UnityEngine.GUI (not Unity's code): nothing is drawn and no
// button is ever pressed.
namespace UnityEngine
{
    public static class GUI
    {
        public static bool Button(Rect position, string text)
        {
            return false;
        }
    }
}

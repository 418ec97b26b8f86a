/* Stand-in for Mono.Android's Android.Views.Keycode, KeyEvent and KeyEventActions (real key codes). */
namespace Android.Views
{
    /// <summary>
    /// Only these two of Android's key codes are defined.
    /// </summary>
    public enum Keycode
    {
        Back = 4,
        Menu = 82,
    }

    public enum KeyEventActions
    {
        Down = 0,
        Up = 1,
    }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code)
        {
            Action = action;
            KeyCode = code;
        }

        public KeyEventActions Action { get; }

        public Keycode KeyCode { get; }
    }
}

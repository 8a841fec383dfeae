// Stand-in for Unity's Cursor, CursorLockMode and CursorMode: keeps what was set (there is no system cursor here).
namespace UnityEngine
{
    public enum CursorLockMode
    {
        None = 0,
        Locked = 1,
        Confined = 2,
    }

    public enum CursorMode
    {
        Auto = 0,
        ForceSoftware = 1,
    }

    public static class Cursor
    {
        private static bool visibleValue = true;

        static Cursor()
        {
            PlayerLoop.ResetHook += () =>
            {
                visibleValue = true;
                lockState = CursorLockMode.None;
                CurrentTexture = null;
                CurrentHotspot = new Vector2(0f, 0f);
            };
        }

        public static bool visible
        {
            get { return visibleValue; }
            set { visibleValue = value; }
        }

        public static CursorLockMode lockState { get; set; }

        // Stand-in's own: the texture and hotspot of the last SetCursor (null texture: the system arrow).
        public static Texture2D CurrentTexture { get; private set; }

        public static Vector2 CurrentHotspot { get; private set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            CurrentTexture = texture;
            CurrentHotspot = hotspot;
        }
    }
}

// Stand-in for Unity's Input as on a desktop with no touches and the mouse untouched, but for the start program's click on
// a 3D object (one with a Collider, UserInput.Click): in the next frame the mouse button goes down over that object,
// mousePosition is its position, and Physics.Raycast hits its collider (the object under the pointer).
namespace UnityEngine
{
    /// <summary>
    /// Clicks reach the UI through the event system stand-in, not through here.
    /// </summary>
    public static class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount => 0;
        public static Vector3 mousePosition => Pressed != null ? Pressed.transform.position : Vector3.zero;

        public static bool GetMouseButtonDown(int button) { return button == 0 && Pressed != null; }

        private static Collider _pressed;
        private static int _pressedFrame;

        /// <summary>The collider the mouse went down over in this frame, or null.</summary>
        internal static Collider Pressed => _pressed != null && Time.frameCount == _pressedFrame ? _pressed : null;

        /// <summary>The mouse goes down over the collider in the next frame.</summary>
        internal static void Press(Collider collider) { _pressed = collider; _pressedFrame = Time.frameCount + 1; }

        /// <summary>There are no touches; code that reads one anyway gets a finger that has already lifted.</summary>
        public static Touch GetTouch(int index) { return new Touch { fingerId = index, phase = TouchPhase.Ended }; }
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }
}

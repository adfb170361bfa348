// Stand-in for Unity's Input as on a desktop with no touches and the mouse untouched.
namespace UnityEngine
{
    /// <summary>
    /// Clicks reach the UI through the event system stand-in, not through here.
    /// </summary>
    public static class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount => 0;
        public static Vector3 mousePosition => Vector3.zero;

        public static bool GetMouseButtonDown(int button) { return false; }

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

// A plain stand-in for the Unity engine's rendering, input and UI, and for TextMeshPro, not Unity:
// nothing is drawn, only the members that the scripts call.
using System.Collections.Generic;

namespace UnityEngine
{
    public class LineRenderer : Component
    {
        private Vector3[] positions = new Vector3[0];

        public Color startColor { get; set; }
        public Color endColor { get; set; }

        public int positionCount
        {
            get => positions.Length;
            set => System.Array.Resize(ref positions, value);
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public void SetPositions(Vector3[] newPositions)
        {
            System.Array.Copy(newPositions, positions, System.Math.Min(newPositions.Length, positions.Length));
        }
    }

    public class Camera
    {
        public static Camera main { get; } = new Camera();

        // One screen unit is one world unit.
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public enum KeyCode
    {
        Alpha1 = 49,
        Alpha2 = 50,
        Alpha3 = 51
    }

    // Set by the host for each frame.
    public static class Input
    {
        internal static bool mouseDown;
        internal static bool mouseHeld;
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        public string text { get; set; }
    }
}

// Stand-in for Unity's Standard Assets input: the axes and the jump button read from the keyboard.
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static float GetAxis(string name)
        {
            if (name == "Horizontal") return Axis(KeyCode.D, KeyCode.RightArrow) - Axis(KeyCode.A, KeyCode.LeftArrow);
            if (name == "Vertical") return Axis(KeyCode.W, KeyCode.UpArrow) - Axis(KeyCode.S, KeyCode.DownArrow);
            return Input.GetAxis(name);
        }

        public static bool GetButtonDown(string name) => name == "Jump" && Input.GetKeyDown(KeyCode.Space);

        static float Axis(KeyCode key, KeyCode arrow) => Input.GetKey(key) || Input.GetKey(arrow) ? 1 : 0;
    }
}

namespace UnityEngine.Rendering
{
    // Placeholder so that `using UnityEngine.Rendering;` resolves.
    internal static class Placeholder { }
}

namespace UnityEngine.Networking
{
    // Placeholder so that `using UnityEngine.Networking;` resolves.
    internal static class Placeholder { }
}

// Stand-in for the Standard Assets' cross-platform input (UnityStandardAssets.CrossPlatformInput):
// the on-screen controls' axes and buttons, which the host sets as a player would.
using System.Collections.Generic;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        internal static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        internal static readonly HashSet<string> Buttons = new HashSet<string>();

        public static float GetAxis(string name)
        {
            float value;
            return Axes.TryGetValue(name, out value) ? value : 0f;
        }

        public static bool GetButton(string name) { return Buttons.Contains(name); }
    }
}

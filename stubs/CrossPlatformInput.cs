// Stand-in for the Standard Assets' cross-platform input (UnityStandardAssets.CrossPlatformInput):
// the on-screen controls' axes and buttons, which the host sets as a player would.
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        internal static readonly InputState State = new InputState();

        public static float GetAxis(string name) { return State.Axis(name); }

        public static bool GetButton(string name) { return State.Button(name); }
    }
}

// Stand-in for the CnControls on-screen joystick plug-in (CnControls.CnInputManager).
using UnityEngine;

namespace CnControls
{
    public static class CnInputManager
    {
        /// <summary>The joystick's axes are the engine's input axes (the touch stand-in's `axis` command sets them).</summary>
        public static float GetAxis(string axisName) { return Input.GetAxis(axisName); }
    }
}

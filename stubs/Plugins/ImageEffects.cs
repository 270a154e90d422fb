// Stand-in for Unity's Standard Assets image effects (UnityStandardAssets.ImageEffects): camera effects switched on and off.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    /// <summary>Grey-scale camera effect; there is no rendering here, only its enabled state.</summary>
    public class Grayscale : MonoBehaviour { }

    /// <summary>Colour-curve camera effect; there is no rendering here, only its enabled state.</summary>
    public class ColorCorrectionCurves : MonoBehaviour { }
}

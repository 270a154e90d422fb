/*
 * Adds stereo eyewear on top of the AR camera. On enable, it forces landscape, runs the parent
 * setup and then switches Vuforia's eyewear to video see-through in VR mode. On disable, it sets
 * the eyewear back to none in AR mode before the parent teardown, and returns to portrait last.
 */
using System;
using UnityEngine;
using Vuforia;

public class CameraRealidadAumentadaVirtual : CameraRealidadAumentada
{
	public DigitalEyewearBehaviour mDigitalEyewearBehaviourVuforia;
	public GvrViewer mGoogleCardboard;
	
	
	public override void Init(Transform target, Transform puntoPreview, Vector3 posIni)
	{
		base.Init(target, puntoPreview, posIni);
	}

	public override void Reiniciar()
	{
		base.Reiniciar();
	}

	/// <summary>
	/// Declared with new, so it hides the parent's OnEnable; Unity calls this one, and the parent's
	/// runs only through base.OnEnable.
	/// </summary>
	new void OnEnable()
	{
		Screen.orientation = ScreenOrientation.Landscape;
		
		base.OnEnable();
		
		mDigitalEyewearBehaviourVuforia.SetEyewearType(DigitalEyewearAbstractBehaviour.EyewearType.VideoSeeThrough);
		mDigitalEyewearBehaviourVuforia.SetStereoCameraConfiguration(DigitalEyewearAbstractBehaviour.StereoFramework.Vuforia);
		mDigitalEyewearBehaviourVuforia.SetMode(Device.Mode.MODE_VR);
	}

	 new void OnDisable()
	{
		mDigitalEyewearBehaviourVuforia.SetEyewearType(DigitalEyewearAbstractBehaviour.EyewearType.None);
		mDigitalEyewearBehaviourVuforia.SetMode(Device.Mode.MODE_AR);
		base.OnDisable();
		Screen.orientation = ScreenOrientation.Portrait;
	}


	Action ClickButton()
	{
		return delegate
		{
			Vibration.Vibrate();
			base.OnTabPantalla(true);
		};
	}

}

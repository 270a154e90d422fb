/*
 * Orbits the camera around one rival tower under touch control. Activar records the base and top
 * of the tower, then asks CameraController to move over 1.5 seconds to a point 5 units behind the
 * base along the forward axis of the controller's target. ColocarInicioEspera waits the same 1.5
 * seconds before it resets the orbit and turns on input. Update therefore leaves the transform
 * alone during that move.
 */
using UnityEngine;
using System.Collections;

public class CameraEdificioDetalle : MonoBehaviour {


    private Vector3 mBaseTorre;
    private Vector3 mTopeTorre;
    private float mTiempoTouch;

    public float xSpeed;
    public float ySpeed;
    private float x;
    private float y;
	private float mYAcumulado;
	private Vector3 offset = new Vector3(0f,0f,-5f);

    public bool mColocada;

    public void Activar(Vector3 basePos, Vector3 topePos)
    {
        mColocada = false;
        mBaseTorre = basePos;
        mTopeTorre = topePos;
        CameraController.sInstance.MoverCamaraA(mBaseTorre - TowerManager.sInstance.mCamera.target.transform.forward * 5, Quaternion.LookRotation(TowerManager.sInstance.mCamera.target.transform.forward), 1.5f);

        StartCoroutine(ColocarInicioEspera(1.5f));
        
    }

    public IEnumerator ColocarInicioEspera(float time)
    {
        yield return new WaitForSeconds(time);
		mYAcumulado = 0f;
		offset = new Vector3(0f,0f,-5f);
        mColocada = true;
    }

    void Update()
    {
        if (mColocada)
        {
            if (Input.touchCount == 1 )
            {
                if(Input.GetTouch(0).phase == TouchPhase.Moved){
                    mTiempoTouch += Input.GetTouch(0).deltaTime;
                    Touch touch = Input.GetTouch(0);
                    // Example: a 10-pixel drag with xSpeed 1 adds 0.2 to x, which turns the orbit
                    // by 1 degree below.
                    x += touch.deltaPosition.x * xSpeed * .02f;
                    y += touch.deltaPosition.y * ySpeed * .02f;

                }

            }
			// Height keeps accumulating across frames, within the limits below. y is cleared below,
			// so each frame adds only that frame's drag.
			mYAcumulado = Mathf.Clamp(mYAcumulado + y, 1 - mBaseTorre.y - offset.y, mTopeTorre.y - mBaseTorre.y - offset.y);
          	Quaternion rotation = Quaternion.AngleAxis(x * 5, Vector3.up);
			offset = rotation * offset;
			Vector3 position = mBaseTorre + offset + new Vector3(0,mYAcumulado ,0);
			position.y = Mathf.Clamp(position.y,1,mTopeTorre.y);
			// The camera turns by the same yaw as the offset, so its heading follows the orbit.
			Quaternion rot = rotation * transform.rotation;
            transform.position = position;
			transform.rotation =  rot;
            
            y = 0;
            x = 0;
        }
    }
}

/*
 * Walks a character in a loop through a list of waypoints, alternating between walking to the next
 * point and resting there for a set time. The Animator parameters follow each phase. A switch in
 * Update runs the two states: leaving rest picks the next point and fixes a facing rotation, and
 * coming within 0.1 units of the point switches back to rest.
 */
using System.Collections.Generic;
using UnityEngine;

public class Paseante : MonoBehaviour
{
    public ESTADO mEstado = ESTADO.DESCANSO;

    public Animator mAnimator;
    public List<Transform> mPosiciones;
    public float mSpeed;
    public float mTiempoDescanso;
    public int mAnimationDescanso;
    public bool mAgachado;

    private float mTiempoFinDescanso;
    private int mIndexActual;

    Quaternion mActualLookRotation;

    private void Start()
    {
        // Starts at -1 so that the first rest-to-walk step moves to index 0.
        mIndexActual = -1;
		if (mAnimator == null)
		{
			mAnimator = GetComponent<Animator>();
		}
        mAnimator.SetInteger("Animation_int", mAnimationDescanso);
        mAnimator.SetBool("Crouch_b", mAgachado);
	}

    // Update is called once per frame
    void Update()
    {
        switch (mEstado)
        {
            case ESTADO.ANADNDO:

                float distancia = Vector3.Distance(transform.position, mPosiciones[mIndexActual].position);
                if (distancia < 0.1f)
                {
                    mAnimator.SetFloat("Speed_f", 0);
                    mAnimator.SetInteger("Animation_int", mAnimationDescanso);
                    mTiempoFinDescanso = Time.time + mTiempoDescanso;
                    mEstado = ESTADO.DESCANSO;
                }
                else
                {
                    // Dividing by the distance makes each step exactly mSpeed*Time.deltaTime units
                    // long: with speed 2, a 0.02 s frame and 4 units to go, t is 0.01 and the step
                    // is 0.04 units.
                    transform.position = Vector3.Lerp(transform.position, mPosiciones[mIndexActual].position, mSpeed * Time.deltaTime/distancia);
                    transform.rotation = Quaternion.Lerp(this.transform.rotation, mActualLookRotation, 0.25f);
                }
                break;
            case ESTADO.DESCANSO:
                if (Time.time > mTiempoFinDescanso)
                {
                    // Wraps to 0 after the last point, so three points are visited 0, 1, 2, 0.
                    mIndexActual = mPosiciones.Count > (mIndexActual + 1) ? mIndexActual + 1 : 0;
                    mAnimator.SetFloat("Speed_f", mSpeed);
                    mAnimator.SetInteger("Animation_int", 0);
                    // The facing is set once, on leaving; the walking branch eases toward it by
                    // 25% each frame.
                    mActualLookRotation = Quaternion.LookRotation(mPosiciones[mIndexActual].position - transform.position);
                    mEstado = ESTADO.ANADNDO;
                }
                break;
        }
    }
}

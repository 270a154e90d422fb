using UnityEngine;

public class Plano : MonoBehaviour
{    
	// Use this for initialization
	void Start ()
    {
		
	}

    void OnCollisionEnter(Collision collision)
    {
        Edificio mEdificio = collision.gameObject.GetComponent<Edificio>();
        if(mEdificio != null)
        {
            // The first building may touch this plane. Any other building that touches it ends the
            // round.
            if (mEdificio.mIsPrimeraPieza == false)
            {
                Grua.sInstance.FallidoEdificio();
            }
        }
    }
}

/*
 * Ends the round as failed when a building touches this object.
 */
using UnityEngine;

public class Plano : MonoBehaviour
{    
	// Use this for initialization
	void Start ()
    {
		
	}

    void OnCollisionEnter(Collision collision)
    {
        Edificio edificio = collision.gameObject.GetComponent<Edificio>();
        if(edificio != null)
        {
            // Buildings flagged as the first piece are ignored, so only later ones trigger the
            // failure.
            if (edificio.mIsPrimeraPieza == false)
            {
                Grua.sInstance.FallidoEdificio();
            }
        }
    }
}

/*
 * Registers itself as the shared instance. On start it plays the "Mover" animation and, when sound
 * is on, passes each attached audio source to the sound manager as ambient sound, keyed by its
 * name.
 */
using UnityEngine;

public class VehiculoAereo : MonoBehaviour
{
    public static VehiculoAereo sInstance;
    
	public Animator mAnimator;

	public AudioSource [] mSonidos;

    public float mTiempo;

    // Use this for initialization
    void Start()
	{
        sInstance = this;
        Mover();
	}

    public void Mover()
    {
        mAnimator.Play("Mover");

		PlaySonido();
	}

	public void PlaySonido()
	{
        if (UserManager.mSonidos)
        {
            for (int c = 0; c < mSonidos.Length; c++)
            {
                SonidoManager.sInstance.PlaySonidoAmbiente(mSonidos[c].name, mSonidos[c]);
            }
        }
	}
}

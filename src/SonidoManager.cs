/*
 * Plays the scene's audio: a rotating background playlist, a fixed pool of sources for one-shot
 * effects, and named ambient sources registered the first time they play. Start publishes the
 * static instance, but OnInit must run before PlayMusica or PlaySonidoAmbiente, because it builds
 * the playlist and ambient dictionary those use. Effects and ambient sounds play only while
 * UserManager.mSonidos is on, and music only while UserManager.mMusica is on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SonidoManager : MonoBehaviour {

    public static SonidoManager sInstance;

    public AudioSource mAudioSourceMusicaFondo;
    public AudioClip[] mMusicaFondoName;

    /// <summary>
    /// The order is set by RandomList.RandomizeToLinkedList; PlayMusica moves the head to the tail
    /// on each play, so the clips cycle in that order.
    /// </summary>
    LinkedList<AudioClip> mLinkedMusicaFondoName;

    public AudioSource[] mAudioSourceSonidos;

    public AudioClip mClipClick;
    public AudioClip mClipEdificioColocado;
    public AudioClip mClipEdificioGolpe;
    public AudioClip mClipEdificioPerfecto;

    public AudioClip mClipNotificacionEnviada;
    public AudioClip mClipCamara;
    public AudioClip mClipContaAtras;
    public AudioClip mClipTiempoFin;



    public AudioListener mAudioCamaraNormal;
    public AudioListener mAudioCamaraRA;
    public AudioListener mAudioCamaraHeli;


    public Dictionary< string, AudioSource> mAudioSourcesAmbiente;

    // Use this for initialization
    void Start () {
        sInstance = this;
	}

    /// <summary>
    /// Calling this again replaces the playlist and the dictionary and starts a second music loop.
    /// </summary>
    public void OnInit()
    {
        mAudioSourcesAmbiente = new Dictionary<string, AudioSource>();
        mLinkedMusicaFondoName = RandomList.RandomizeToLinkedList<AudioClip>(mMusicaFondoName);
        PlayMusica();
    }



    /// <summary>
    /// Each case leaves exactly one listener enabled; a value outside the three cases changes
    /// nothing.
    /// </summary>
    public void CambiarListener(AUDIO_LISTENER tipo)
    {
        switch(tipo)
        {
            case AUDIO_LISTENER.NORMAL:

                mAudioCamaraRA.enabled = false;
                mAudioCamaraHeli.enabled = false;
                mAudioCamaraNormal.enabled = true;
                break;
            case AUDIO_LISTENER.HELICOPTERO:

                mAudioCamaraRA.enabled = false;
                mAudioCamaraHeli.enabled = true;
                mAudioCamaraNormal.enabled = false;
                break;
            case AUDIO_LISTENER.AR:

                mAudioCamaraRA.enabled = true;
                mAudioCamaraHeli.enabled = false;
                mAudioCamaraNormal.enabled = false;
                break;
        }

    }


    /// <summary>
    /// Uses the first source that has no clip or is idle; if every source is busy it takes the one
    /// nearest its end and restarts it with the new clip.
    /// </summary>
    public void PlaySonido(AudioClip clip, Vector3 pos)
    {
        if (UserManager.mSonidos)
        {
            AudioSource tSoundSelected = null;
            bool tReproducido = false;
            for (int i = 0; i < mAudioSourceSonidos.Length; i++)
            {
                AudioSource tAudioSelected = mAudioSourceSonidos[i];
                //No encola nunca el mismo sonido dos veces.
                if (tAudioSelected.clip == null || tAudioSelected.isPlaying == false)
                {
                    tAudioSelected.transform.position = pos;
                    tAudioSelected.clip = clip;
                    tAudioSelected.Play();
                    tReproducido = true;
                    break;
                }
                else //Aqui comprobamos si no hay libres buscaremos el que antes ha sonado y si sonaran todos eliminamos el que haya terminado antes. 
                {
                    if (tSoundSelected == null)
                    {
                        tSoundSelected = tAudioSelected;
                    }
                    else
                    {
                        // time minus length is minus the seconds left. At 1 s into a 4 s clip it
                        // is -3, and the source with the higher value, nearer its end, becomes the
                        // candidate.
                        float tTimeEspera1 = tSoundSelected.time - tSoundSelected.clip.length;
                        float tTimeEspera2 = tAudioSelected.time - tAudioSelected.clip.length;
                        if (tTimeEspera2 > tTimeEspera1)
                        {
                            tSoundSelected = tAudioSelected;
                        }
                    }
                }
            }


            // Reached only when every source was busy; tSoundSelected stays null only for an empty
            // pool, and then nothing plays.
            if (tReproducido == false && tSoundSelected != null)
            {
                tSoundSelected.Stop();
                tSoundSelected.transform.position = pos;
                tSoundSelected.clip = clip;
                tSoundSelected.Play();
            }
        }
    }


    /// <summary>
    /// The first call for a name stores the given source; later calls with that name replay the
    /// stored source and ignore the argument.
    /// </summary>
    public void PlaySonidoAmbiente(string clipName, AudioSource audioSource)
    {
        if (UserManager.mSonidos)
        {
            if (mAudioSourcesAmbiente.ContainsKey(clipName))
            {
                mAudioSourcesAmbiente[clipName].Play();
            }
            else
            {
                mAudioSourcesAmbiente.Add(clipName, audioSource);
                audioSource.Play();

            }

        }
    }

    public void PlayMusica()
    {
        StartCoroutine(PlayMusica(0));
    }

    /// <summary>
    /// Reschedules itself after each wake-up for the seconds left in the current clip, starting the
    /// next clip if the source is idle. For example, a 120 s clip at 30 s waits 90 s. The chain
    /// ends when mMusica is off, and each PlayMusica call starts its own chain.
    /// </summary>
    private IEnumerator PlayMusica(float espera)
    {
        yield return new WaitForSeconds(espera);

        //Comprobamos que el se no se ha destruido entre corrutinas
        if (this.mAudioSourceMusicaFondo != null)
        {
            //Comprobamos si el usuario ha detenido la música
            if (UserManager.mMusica)
            {
                if (mAudioSourceMusicaFondo.isPlaying == false)
                {
                    AudioClip tPlay = mLinkedMusicaFondoName.First.Value;
                    mLinkedMusicaFondoName.RemoveFirst();//eliminamos de la lista
                    mLinkedMusicaFondoName.AddLast(tPlay);

                    mAudioSourceMusicaFondo.clip = tPlay;
                    mAudioSourceMusicaFondo.Play();

                }

                //Obtenemos el tiempo de espera
                float tEspera = mAudioSourceMusicaFondo.clip.length - mAudioSourceMusicaFondo.time;
                //Obtenemos los segundos que faltan y repetimos.
                StartCoroutine(PlayMusica(tEspera));
            }


        }


    }


    /// <summary>
    /// Ambient sources stay registered after stopping, and music is left playing.
    /// </summary>
    public void StopSonidos()
    {
        for (int i = 0; i < mAudioSourceSonidos.Length; i++)
        {
            AudioSource tAudioSelected = mAudioSourceSonidos[i];
            if (tAudioSelected != null)
            {
                if (tAudioSelected.isPlaying)
                {
                    tAudioSelected.Stop();
                }
            }
        }

        foreach(KeyValuePair<string, AudioSource> tKeySound in mAudioSourcesAmbiente)
        {
            if (tKeySound.Value != null)
            {
                tKeySound.Value.Stop();
            }
        }

    }


    /// <summary>
    /// Only the current clip stops: the pending PlayMusica wake-up finds the source idle and starts
    /// the next clip while mMusica is on.
    /// </summary>
    public void StopMusica()
    {
        if (mAudioSourceMusicaFondo != null)
        {
            if (mAudioSourceMusicaFondo.isPlaying)
            {
                mAudioSourceMusicaFondo.Stop();
            }
        }
    }
}

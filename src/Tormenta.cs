using UnityEngine;
using System.Collections;

public class Tormenta : MonoBehaviour {

    public ParticleSystem mRayo;

    public Material mSkyBox;
    Material mSkyboxOriginal;

    /*Los sonidos de los truenos*/
    public AudioSource[] mSonidosTrueno;
    public AudioSource mSonidoLLuvia;

    //Otras cosass
    private float mTiempoDuracion; //En segundos cuanto dura la tormena
    private float mTiempoInicio; //en segundos cuando comienza la tormenta

    //Para trasladar las particulas a su sitio
    Vector3 mCompensacionSueloRayo = new Vector3(0,-5,0);

    // Each time the storm is switched on; OnDisable undoes it.
    void OnEnable () {
        TowerManager.sInstance.mCamera.ActivarEfectoTormenta(true);
        // Saved before LanzarRayos swaps the skybox, so OnDisable restores the pre-storm one.
        // Saving after the coroutine starts would store the storm skybox.
        mSkyboxOriginal = RenderSettings.skybox;
        StartCoroutine(LanzarRayos());
    }

    void OnDisable()
    {
        TowerManager.sInstance.mCamera.ActivarEfectoTormenta(false);
        RenderSettings.skybox = mSkyboxOriginal;
    }

    /// <summary>
    /// Lanza rayos cada pocos segundos en posiciones aleatorias alrededor de la tormenta, con el sonido de un trueno.
    /// </summary>
    public IEnumerator LanzarRayos()
    {

        //Primero cambiamos el skybox a uno con tormenta
        RenderSettings.skybox = mSkyBox;

        /*Lanzamos el sonido de la lluhvia de forma ambiental*/
        SonidoManager.sInstance.PlaySonidoAmbiente(mSonidoLLuvia.name, mSonidoLLuvia);


        // The loop ends only when the coroutine is stopped, as Unity does when the object is
        // deactivated.
        while (true)
        {
            // Random.Range with two equal ints returns that value, so a strike comes every 3
            // seconds.
            yield return new WaitForSeconds(Random.Range(3, 3));

            // Creamos un posición aleatoria válida para que caiga el rayo.
            Vector3 randomPos = transform.position + Random.insideUnitSphere * 2.5f + mCompensacionSueloRayo;

            //Colocamos el rayo
            mRayo.transform.position = randomPos;

            mRayo.Play();

            //Ahora lanzamos tambien un sonido de sus truenosonidos
            int rand = Random.Range(0, mSonidosTrueno.Length);
            // Each thunder source is registered under its name on first use and then replayed.
            SonidoManager.sInstance.PlaySonidoAmbiente(mSonidosTrueno[rand].name, mSonidosTrueno[rand]);

            TowerManager.sInstance.mGrua.LanzadoRayo();
        }
    }
}

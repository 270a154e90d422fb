/*
 * While enabled, a loop pushes mFuerzaViento into TowerManager and the WindZone, then flips its
 * sign every 10 to 24 whole seconds; disabling sets TowerManager's wind to zero.
 */
using UnityEngine;
using System.Collections;

public class Viento : MonoBehaviour {

    public AudioSource mSonidoVento;

    public WindZone mWindZone;
    public int mFuerzaViento;

    // Each time the wind is switched on; OnDisable undoes it.
    void OnEnable () {
        StartCoroutine(CorrutinaViento());
    }

    void OnDisable()
    {
        TowerManager.sInstance.mFuerzaViento = 0;
    }

    IEnumerator CorrutinaViento()
    {
        while(true)
        {
            TowerManager.sInstance.mFuerzaViento = mFuerzaViento;

            mWindZone.windMain = mFuerzaViento;

            yield return new WaitForSeconds(Random.Range (10, 25));

            mFuerzaViento = mFuerzaViento * (-1);
        }
    }
}

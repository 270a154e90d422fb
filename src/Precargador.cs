using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Recursos precargados de la escena: los prefabs de los edificios por tipo, el color de los edificios del nivel,
/// los sprites de los paneles y los prefabs de las filas de las listas.
/// </summary>
public class Precargador : MonoBehaviour
{
    public static Precargador sInstance;

    //edificios: cada prefab dice su tipo en Edificio.mTipo
    public List<Edificio> mPrefabsEdificios = new List<Edificio>();

    //colores de los edificios por nivel y el material que comparten
    public Color[] mColores;
    public Material mMaterialEdificios;

    //sprites
    public Sprite mSpriteMonedas;
    public Sprite mSpriteToggleOn;
    public Sprite mSpriteToggleOff;
    public Sprite mSpriteRadioButtonOn;
    public Sprite mSpriteRadioButtonOff;
    public Sprite mSpriteEstrellaOn;
    public Sprite mSpriteEstrellaOff;
    public Sprite mSpritePrimeraPosicion;
    public Sprite mSpriteSegundaPosicion;
    public Sprite mSpriteTerceraPosicion;
    public Sprite mSpritePartidaAlturas;
    public Sprite mSpritePartidaAlturasLimitadaTiempo;
    public Sprite mSpritePartidaPtos;
    public Sprite mSpritePartidaPtosLimitadaTiempo;
    public Sprite mSpritePartidaPerfectos;
    public Sprite mSpritePartidaPerfectosLimitadaTiempo;
    public Sprite mSpritePartidaTiempos;

    //medallas por puesto en la ronda (la primera para el primero)
    public Sprite[] mMedallas;

    //filas de las listas
    public GameObject mPrefabElementoNivel;
    public GameObject mPrefabElementoListPartidasMP;
    public GameObject mPrefabElementoListPartidasIndividualMP;
    public GameObject mPrefabElementoListRecientesMP;
    public GameObject mPrefabElementoListFinRonda;

    void Awake()
    {
        sInstance = this;
    }

    /// <summary>
    /// Un prefab al azar de ese tipo de edificio.
    /// </summary>
    public Edificio getEdificioRandom(TIPO_EDIFICIO tipo)
    {
        List<Edificio> candidatos = mPrefabsEdificios.FindAll(e => e.mTipo == tipo);
        return candidatos[Random.Range(0, candidatos.Count)];
    }

    /// <summary>
    /// Pinta los edificios con el color del nivel.
    /// </summary>
    public void SetColor(int color)
    {
        mMaterialEdificios.color = mColores[color % mColores.Length];
    }
}

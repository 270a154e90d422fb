using UnityEngine;

namespace Assets.Scripts.Memento
{
    /// <summary>
    /// Un piso de la torre: posicion y giro locales (dentro del panel de edificios) y el tipo de edificio como numero.
    /// </summary>
    public class PisoTorreInfo
    {
        public Vector3 mPosition;
        public Quaternion mRotation;
        public int mTipo;

        public PisoTorreInfo(Vector3 posicion, Quaternion rotacion, int tipo)
        {
            mPosition = posicion;
            mRotation = rotacion;
            mTipo = tipo;
        }
    }
}

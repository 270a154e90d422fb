namespace Assets.Scripts.Niveles
{
    /// <summary>
    /// Un nivel: sus objetivos, la grua (velocidades), el color de los edificios, el tiempo meteorologico
    /// y, para los niveles offline, los resultados conseguidos al superarlo.
    /// </summary>
    public class Level
    {
        public int mId;

        //objetivos, TowerManager.INFINITO si el nivel no lo tiene
        public TIPO_PARTIDA mTipoPartida;
        public int mAlturaObjetivo;
        public int mPerfectosObjetivo;
        public int mPuntuacionObjetivo;
        public float mTiempoObjetivo;

        //pisos normales antes de pasar a piezas de torre
        public int mCambioATorre;

        //grua
        public float mVelocidadInicial;
        public float mIncrementoVelocidad;
        public float mMaxVelocidad;

        //indice del color de los edificios (Precargador.SetColor)
        public int mColorEdificio;

        //piso a partir del cual empieza la tormenta y el viento
        public int mTormenta;
        public int mViento;

        //resultados (niveles offline)
        public bool mSuperado;
        public int mMejorAltura;
        public int mPerfectos;
        public float mTiempo;
        public int mPuntuacion;

        /// <summary>
        /// Un objetivo de 0 o menos es que el nivel no lo tiene (TowerManager.INFINITO); tipoPartida es el codigo de TIPO_PARTIDA.
        /// El nombre no se guarda: nada lo lee.
        /// </summary>
        public Level(int id, string nombre, int alturaObjetivo, int perfectosObjetivo, int puntuacionObjetivo, float tiempoObjetivo, int cambioATorre,
            float velocidadInicial, float incrementoVelocidad, float maxVelocidad, int colorEdificio, int tipoPartida, int tormenta, int viento)
        {
            mId = id;
            mAlturaObjetivo = alturaObjetivo > 0 ? alturaObjetivo : TowerManager.INFINITO;
            mPerfectosObjetivo = perfectosObjetivo > 0 ? perfectosObjetivo : TowerManager.INFINITO;
            mPuntuacionObjetivo = puntuacionObjetivo > 0 ? puntuacionObjetivo : TowerManager.INFINITO;
            mTiempoObjetivo = tiempoObjetivo > 0 ? tiempoObjetivo : TowerManager.INFINITO;
            mCambioATorre = cambioATorre;
            mVelocidadInicial = velocidadInicial;
            mIncrementoVelocidad = incrementoVelocidad;
            mMaxVelocidad = maxVelocidad;
            mColorEdificio = colorEdificio;
            mTipoPartida = (TIPO_PARTIDA)tipoPartida;
            mTormenta = tormenta;
            mViento = viento;
        }
    }
}

using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Assets.Scripts.Niveles
{
    /// <summary>
    /// Los niveles offline y el progreso del jugador en ellos (guardado por UserManager con GetDatosGuardar/CargarDatos).
    /// </summary>
    public class NivelesOffline
    {
        public List<Level> mNiveles;

        /// <summary>
        /// Id del ultimo nivel superado, -1 si todavia ninguno.
        /// </summary>
        public int mNivelActual = -1;

        public NivelesOffline()
        {
            int N = TowerManager.INFINITO;
            int A = (int)TIPO_PARTIDA.ALTURA;
            int P = (int)TIPO_PARTIDA.PUNTUACION;
            int F = (int)TIPO_PARTIDA.PERFECTOS;

            // id, nombre, altura, perfectos, puntos, tiempo (segundos) (0 = el nivel no tiene ese objetivo), cambio a torre,
            // velocidad inicial, incremento, velocidad maxima, color, tipo, piso tormenta, piso viento (N = nunca)
            mNiveles = new List<Level>
            {
                new Level(0, "Tutorial", 5, 0, 0, 0, 20, 2f, 0f, 2f, 0, A, N, N),
                new Level(1, "Nivel 1", 8, 0, 0, 0, 20, 2f, 0.1f, 3f, 1, A, N, N),
                new Level(2, "Nivel 2", 10, 0, 0, 0, 20, 2.5f, 0.1f, 3.5f, 2, A, N, N),
                new Level(3, "Nivel 3", 0, 0, 15, 0, 20, 2.5f, 0.1f, 4f, 3, P, N, N),
                new Level(4, "Nivel 4", 12, 0, 0, 0, 8, 3f, 0.1f, 4f, 4, A, N, N),
                new Level(5, "Nivel 5", 0, 3, 0, 0, 10, 3f, 0.1f, 4f, 0, F, 5, N),
                new Level(6, "Nivel 6", 0, 0, 25, 0, 10, 3f, 0.15f, 4.5f, 1, P, N, N),
                new Level(7, "Nivel 7", 0, 0, 20, 90, 10, 3f, 0.15f, 4.5f, 2, P, N, 4),
                new Level(8, "Nivel 8", 15, 0, 0, 120, 10, 3.5f, 0.15f, 5f, 3, A, N, N),
                new Level(9, "Nivel 9", 15, 0, 0, 150, 10, 3.5f, 0.15f, 5f, 4, A, N, N),
                new Level(10, "Nivel 10", 0, 5, 0, 0, 10, 3.5f, 0.15f, 5f, 0, F, N, N),
                new Level(11, "Nivel 11", 0, 0, 35, 120, 10, 4f, 0.15f, 5.5f, 1, P, 10, N),
                new Level(12, "Nivel 12", 18, 0, 0, 0, 8, 4f, 0.15f, 5.5f, 2, A, N, N),
                new Level(13, "Nivel 13", 0, 6, 0, 0, 8, 4f, 0.2f, 6f, 3, F, 8, N),
                new Level(14, "Nivel 14", 0, 0, 45, 150, 8, 4f, 0.2f, 6f, 4, P, N, 6),
                new Level(15, "Nivel 15", 22, 0, 0, 0, 8, 4.5f, 0.2f, 6.5f, 0, A, 10, 16),
                new Level(16, "Nivel 16", 0, 8, 0, 120, 8, 4.5f, 0.2f, 6.5f, 1, F, N, N),
                new Level(17, "Nivel 17", 0, 0, 60, 0, 8, 4.5f, 0.2f, 7f, 2, P, 6, N),
                new Level(18, "Nivel 18", 25, 0, 0, 0, 6, 5f, 0.2f, 7f, 3, A, N, 5),
                new Level(19, "Nivel 19", 0, 10, 0, 0, 6, 5f, 0.25f, 7.5f, 4, F, 8, 14),
                new Level(20, "Nivel 20", 0, 0, 80, 180, 6, 5f, 0.25f, 7.5f, 0, P, 10, N),
                new Level(21, "Nivel 21", 30, 0, 0, 0, 6, 5.5f, 0.25f, 8f, 1, A, 12, 20),
                new Level(22, "Nivel 22", 0, 12, 0, 200, 6, 5.5f, 0.25f, 8f, 2, F, N, 6),
                new Level(23, "Nivel 23", 0, 0, 100, 0, 6, 6f, 0.25f, 8.5f, 3, P, 5, 15),
                new Level(24, "Nivel 24", 40, 0, 0, 0, 6, 6f, 0.3f, 9f, 4, A, 10, 20)
            };
        }

        /// <summary>
        /// El nivel que toca jugar: el primero sin superar (o el ultimo si estan todos superados).
        /// </summary>
        public Level GetCurrentLevel()
        {
            foreach (Level l in mNiveles)
            {
                if (!l.mSuperado)
                    return l;
            }
            return mNiveles[mNiveles.Count - 1];
        }

        /// <summary>
        /// El nivel siguiente al ultimo superado (mNivelActual); despues del ultimo se repite el ultimo.
        /// </summary>
        public Level GetNextLevel()
        {
            return mNiveles[Mathf.Clamp(mNivelActual + 1, 0, mNiveles.Count - 1)];
        }

        /// <summary>
        /// "nivelActual|id,altura,perfectos,tiempo,puntuacion|..." con los niveles superados.
        /// </summary>
        public string GetDatosGuardar()
        {
            List<string> datos = new List<string>();
            datos.Add(mNivelActual.ToString(CultureInfo.InvariantCulture));
            foreach (Level l in mNiveles)
            {
                if (l.mSuperado)
                {
                    datos.Add(string.Join(",", l.mId.ToString(CultureInfo.InvariantCulture), l.mMejorAltura.ToString(CultureInfo.InvariantCulture),
                        l.mPerfectos.ToString(CultureInfo.InvariantCulture), l.mTiempo.ToString(CultureInfo.InvariantCulture), l.mPuntuacion.ToString(CultureInfo.InvariantCulture)));
                }
            }
            return string.Join("|", datos);
        }

        /// <summary>
        /// Carga lo guardado por GetDatosGuardar; una cadena vacia deja el progreso a cero.
        /// </summary>
        public void CargarDatos(string datos)
        {
            if (string.IsNullOrEmpty(datos))
                return;

            string[] partes = datos.Split('|');
            mNivelActual = int.Parse(partes[0], CultureInfo.InvariantCulture);
            for (int i = 1; i < partes.Length; i++)
            {
                string[] campos = partes[i].Split(',');
                int id = int.Parse(campos[0], CultureInfo.InvariantCulture);
                Level l = mNiveles.Find(n => n.mId == id);
                if (l != null)
                {
                    l.mSuperado = true;
                    l.mMejorAltura = int.Parse(campos[1], CultureInfo.InvariantCulture);
                    l.mPerfectos = int.Parse(campos[2], CultureInfo.InvariantCulture);
                    l.mTiempo = float.Parse(campos[3], CultureInfo.InvariantCulture);
                    l.mPuntuacion = int.Parse(campos[4], CultureInfo.InvariantCulture);
                }
            }
        }
    }
}

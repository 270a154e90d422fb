using System.Collections.Generic;

namespace Assets.Scripts.Memento
{
    /// <summary>
    /// Guarda la torre piso a piso (posicion, giro y tipo de cada edificio colocado) para poder restaurarla
    /// al reintentar (TowerManager.RestaurarAnterior) y para enviar la torre de la partida online.
    /// </summary>
    public class MementoTorre
    {
        public List<PisoTorreInfo> mDatos = new List<PisoTorreInfo>();

        /// <summary>
        /// Añade el piso recien colocado.
        /// </summary>
        public void AddPlanta(Edificio edificio)
        {
            mDatos.Add(new PisoTorreInfo(edificio.transform.localPosition, edificio.transform.localRotation, (int)edificio.mTipo));
        }

        /// <summary>
        /// Vuelve a guardar la torre entera tal como esta ahora (p.ej. despues de estabilizarla).
        /// </summary>
        public void AddPlanta(List<Edificio> edificios)
        {
            mDatos.Clear();
            foreach (Edificio e in edificios)
            {
                AddPlanta(e);
            }
        }

        public void Borrar()
        {
            mDatos.Clear();
        }
    }
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Baraja listas; SonidoManager la usa para el orden de la musica de fondo.
/// </summary>
public static class RandomList
{
    /// <summary>
    /// Devuelve los elementos del array en orden aleatorio (Fisher-Yates) dentro de una lista
    /// enlazada; el array original no cambia.
    /// </summary>
    public static LinkedList<T> RandomizeToLinkedList<T>(T[] lista)
    {
        T[] copia = (T[])lista.Clone();
        for (int i = copia.Length - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T tmp = copia[i];
            copia[i] = copia[j];
            copia[j] = tmp;
        }
        return new LinkedList<T>(copia);
    }
}

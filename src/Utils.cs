using System;
using System.Text;

/// <summary>
/// Utilidades comunes: codificacion de los mensajes del servidor y generacion del id interno del
/// usuario.
/// </summary>
public static class Utils
{
    /// <summary>
    /// Bytes ASCII del texto, tal y como los envia WWW en el cuerpo de la peticion (el texto ya va
    /// en Base64 o escapado, asi que no pierde nada).
    /// </summary>
    public static byte[] EncodingASCII(string texto)
    {
        return Encoding.ASCII.GetBytes(texto);
    }

    /// <summary>
    /// Texto (UTF-8) a Base64, el formato en el que viajan los JSON al servidor.
    /// </summary>
    public static string Base64Encode(string texto)
    {
        return Convert.ToBase64String(Encoding.UTF8.GetBytes(texto));
    }

    /// <summary>
    /// Base64 a texto (UTF-8); las respuestas del servidor llegan asi (Convert ya salta los espacios
    /// y saltos de linea).
    /// </summary>
    public static string Base64Decode(string base64)
    {
        return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
    }

    /// <summary>
    /// Id interno del dispositivo: 32 caracteres hexadecimales aleatorios, unico por instalacion.
    /// </summary>
    public static string GenerateUserID()
    {
        return Guid.NewGuid().ToString("N");
    }
}

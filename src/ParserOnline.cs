/*
 * Turns a server JSON reply into online games (PartidaOnline), each holding its players
 * (UsuarioOnline). IsValid accepts a reply only when its "s" flag is true and a "d" payload is
 * present. ParsePartidas walks the "d" array, where each entry is an object whose property values
 * are single player-in-game records. It merges those records by their "k" key into one
 * PartidaOnline per key and hands every parsed player to UserManager.AddUsuarioReciente. Each new
 * game derives its Level from where certain digits sit in its key, and games and players each
 * carry their own sort order.
 */
using System.Collections.Generic;
using Boomlagoon.JSON;
using System;
using System.Globalization;
using System.Linq;
using Assets.Scripts.Niveles;

public static class ParserOnline
{
    public static bool IsValid(JSONObject json)
    {
        // The && chain short-circuits, so GetBoolean("s") runs only once "s" is known to exist;
        // "s" present but false also fails.
        return (json.ContainsKey("s") && json.GetBoolean("s") && json.ContainsKey("d"));
    }

    public static List<PartidaOnline> ParsePartidas(JSONObject json)
    {
        // Keyed by the game key "k", so several records for one game, even from different array
        // entries, merge into one PartidaOnline; the result list is not sorted here.
        Dictionary<string, PartidaOnline> dic = new Dictionary<string, PartidaOnline>();
        JSONArray array = json.GetArray("d");
        if (array != null && array.Length > 0)
        {
            foreach (JSONValue val in array)
            {
                if (val != null && val.Obj != null)
                {
                    // Property names of the entry are ignored; only each value, one player's
                    // record in one game, is read.
                    foreach (KeyValuePair<string, JSONValue> v in val.Obj.ToArray())
                    {
                        JSONValue partida = v.Value;
                        List<double> datos = new List<double>();
                        List<double> datosAnterior = new List<double>();
                        string key = partida.Obj.GetString("k");
                        string userNombre = partida.Obj.GetString("n");
                        string admin = partida.Obj.GetString("ia");
                        string idUser = partida.Obj.GetString("iu");
                        string name = partida.Obj.GetString("np");
                        string userFecha = partida.Obj.GetString("f");
                        // Unlike the optional fields below, "m", "pj" and "o" are parsed with no
                        // ContainsKey check, and int.Parse throws on text that is not an integer,
                        // which ends the whole parse since nothing here catches it.
                        int maxUser = int.Parse(partida.Obj.GetString("m"));
                        int rondas = int.Parse(partida.Obj.GetString("pj"));
                        int ordenUser = int.Parse(partida.Obj.GetString("o"));

                        int altura = 0;
                        int alturaAnt = 0;
                        float tiempo = 0;
                        float tiempoAnt = 0;
                        int perfectos = 0;
                        int perfectosAnt = 0;

                        int puntuacionUsuario = 0;
                        int puntuacionAntUsuario = 0;
                        int jugadasUser = 0;
                        int ganadasUser = 0;
                        
                        bool isPublica = false;

                        // Tipo de Partida
                        TIPO_PARTIDA tipo = TIPO_PARTIDA.PUNTUACION;

                        // Tipo de Camara
                        TipoCamera camaraPartida = TipoCamera.FIJA;

                        // A missing "lim" leaves the limit at 0.
                        int limite = 0;
                        if (partida.Obj.ContainsKey("lim"))
                        {
                            limite = int.Parse(partida.Obj.GetString("lim"));
                        }

                        // Codes map 0 to ALTURA, 1 to TIEMPO, 2 to PUNTUACION and 3 to PERFECTOS;
                        // any other code keeps the PUNTUACION default.
                        if (partida.Obj.ContainsKey("tip"))
                        {
                            switch (int.Parse(partida.Obj.GetString("tip")))
                            {
                                case 0:
                                    tipo = TIPO_PARTIDA.ALTURA;
                                    break;
                                case 2:
                                    tipo = TIPO_PARTIDA.PUNTUACION;
                                    break;
                                case 1:
                                    tipo = TIPO_PARTIDA.TIEMPO;
                                    break;
                                case 3:
                                    tipo = TIPO_PARTIDA.PERFECTOS;
                                    break;
                            }
                        }

                        // Codes 1 to 4 pick a camera; an unknown code falls back to FIJA, the same
                        // as a missing "camara".
                        if(partida.Obj.ContainsKey("camara"))
                        {
                            switch (int.Parse(partida.Obj.GetString("camara")))
                            {
                                case 1:
                                    camaraPartida = TipoCamera.FIJA;
                                    break;
                                case 2:
                                    camaraPartida = TipoCamera.ROTATIVA;
                                    break;
                                case 3:
                                    camaraPartida = TipoCamera.ROTATIVA_CONTINUA;
                                    break;
                                case 4:
                                    camaraPartida = TipoCamera.REALIDAD_INMERSIVA;
                                    break;
                                default:
                                    camaraPartida = TipoCamera.FIJA;
                                    break;
                            }
                        }

                        // Peso Puntuacion
                        if (partida.Obj.ContainsKey("alt"))
                        {
                            altura = int.Parse(partida.Obj.GetString("alt"));
                        }
                        if (partida.Obj.ContainsKey("alta"))
                        {
                            alturaAnt = int.Parse(partida.Obj.GetString("alta"));
                        }
                        if (partida.Obj.ContainsKey("tim"))
                        {
                            // The server writes a dot for decimals, whatever the phone's language.
                            tiempo = float.Parse(partida.Obj.GetString("tim"), CultureInfo.InvariantCulture);
                        }
                        if (partida.Obj.ContainsKey("tima"))
                        {
                            tiempoAnt = float.Parse(partida.Obj.GetString("tima"), CultureInfo.InvariantCulture);
                        }
                        if (partida.Obj.ContainsKey("per"))
                        {
                            perfectos = int.Parse(partida.Obj.GetString("per"));
                        }
                        if (partida.Obj.ContainsKey("pera"))
                        {
                            perfectosAnt = int.Parse(partida.Obj.GetString("pera"));
                        }
                        if (partida.Obj.ContainsKey("rj"))
                        {
                            jugadasUser = int.Parse(partida.Obj.GetString("rj"));
                        }
                        if (partida.Obj.ContainsKey("rg"))
                        {
                            ganadasUser = int.Parse(partida.Obj.GetString("rg"));
                        }

                        // "ip" is read with no ContainsKey check, and only the exact string "1"
                        // marks the game public.
                        if (partida.Obj.GetString("ip").Equals("1"))
                        {
                            isPublica = true;
                        }

                        if (partida.Obj.ContainsKey("pr"))
                        {
                            puntuacionUsuario = int.Parse(partida.Obj.GetString("pr"));
                        }
                        if (partida.Obj.ContainsKey("pra"))
                        {
                            puntuacionAntUsuario = int.Parse(partida.Obj.GetString("pra"));
                        }

                        // Each element's Number is copied in array order; a missing or empty "dat"
                        // leaves the list empty.
                        if (partida.Obj.ContainsKey("dat"))
                        {
                            JSONArray arrayDatos = partida.Obj.GetArray("dat");
                            if (arrayDatos != null && arrayDatos.Length > 0)
                            {
                                foreach (JSONValue dato in arrayDatos)
                                {
                                    datos.Add(dato.Number);
                                }
                            }
                        }
                        if (partida.Obj.ContainsKey("data"))
                        {
                            JSONArray arrayDatosAnterior = partida.Obj.GetArray("data");
                            if (arrayDatosAnterior != null && arrayDatosAnterior.Length > 0)
                            {
                                foreach (JSONValue dato in arrayDatosAnterior)
                                {
                                    datosAnterior.Add(dato.Number);
                                }
                            }
                        }
                        // The game's type goes into the player so the constructor can pick which
                        // score is shown for that type.
                        UsuarioOnline user = new UsuarioOnline(idUser, userNombre, tipo, userFecha, ordenUser, puntuacionUsuario, puntuacionAntUsuario, jugadasUser, ganadasUser, altura, alturaAnt, tiempo, tiempoAnt, perfectos, perfectosAnt, datos, datosAnterior);

                        // Only the first record seen for a key builds the game, so its name, size,
                        // rounds, admin flag, visibility, type, limit and camera come from that
                        // record; later records with the same key only add their player.
                        if (dic.ContainsKey(key))
                        {
                            dic[key].AddUsuario(user);

                            // Every parsed player is registered as recent, whether it joins an
                            // existing game or starts a new one.
                            UserManager.AddUsuarioReciente(user);
                        }
                        else
                        {
                            List<UsuarioOnline> users = new List<UsuarioOnline>
                            {
                                user
                            };
                            bool soyAdmin = false;
                            // The game is marked as administered by the local user when the "ia"
                            // id equals UserManager.mUserInternalID.
                            if (admin.Equals((UserManager.mUserInternalID)))
                            {
                                soyAdmin = true;
                            }

                            PartidaOnline part = new PartidaOnline(key, name, maxUser, rondas, soyAdmin, isPublica, tipo, limite, camaraPartida, users);
                            dic.Add(part.mKey, part);
                            UserManager.AddUsuarioReciente(user);
                        }
                    }
                }
            }
        }
        return dic.Values.ToList<PartidaOnline>();
    }
}

/// <summary>
/// One online game with its players; the constructor also builds the Level, mNivel, that the game
/// is played on.
/// </summary>
public class PartidaOnline : System.IComparable
{
    #region PUBLIC_FIELDS

    public string mKey;
    public int mMaxUsuarios;
    public string mNombre;
    public int mPartidas;
    public List<UsuarioOnline> mUsuarios;
    /// <summary>
    /// The local user's own record in this game, matched by UserManager.mUserInternalID; it stays
    /// null when the local user is not among the players.
    /// </summary>
    public UsuarioOnline mCurrentUsuario;
    public bool mSoyAdmin;
    /// <summary>
    /// Starts at DateTime.MinValue, so the first player's date always replaces it; afterwards it
    /// holds the latest player date.
    /// </summary>
    public DateTime mFecha;
    public bool mIsPublica;
    public Level mNivel;

    // Tipo de Camera de la partida
    public TipoCamera mTipoCamaraPartida;
    #endregion PUBLIC_FIELDS

    #region CONSTRUCTOR

    /// <summary>
    /// Leaves mKey, mNombre and mNivel null.
    /// </summary>
    public PartidaOnline()
    {
        mUsuarios = new List<UsuarioOnline>();
        mCurrentUsuario = null;
        mTipoCamaraPartida = TipoCamera.FIJA;
    }

    public PartidaOnline(string key, string nombre, int maxUsuario, int partidasJugadas, bool isAdmin, bool isPublica, TIPO_PARTIDA tipo, int limite, TipoCamera tipoCamara, List<UsuarioOnline> usuarios)
    {
        mKey = key;
        mNombre = nombre;
        mMaxUsuarios = maxUsuario;
        mPartidas = partidasJugadas;
        mSoyAdmin = isAdmin;
        mUsuarios = usuarios;
        mIsPublica = isPublica;
        mTipoCamaraPartida = tipoCamara;

        mCurrentUsuario = null;

        // In this loop a later matching player overwrites an earlier one, whereas AddUsuario keeps
        // the first match it finds.
        foreach (UsuarioOnline usuario in mUsuarios)
        {
            if (UserManager.mUserInternalID.Equals(usuario.mID))
            {
                mCurrentUsuario = usuario;
            }
            if (mFecha.CompareTo(usuario.mFecha) < 0)
            {
                mFecha = usuario.mFecha;
            }
        }

        // Fixed targets for every online level; only the limit and the key-derived values below
        // vary.
        int alturaObjetivo = 1000;
        int perfectosObjetivo = 1000;
        int puntuacionObjetivo = 10000;
        float limitePartida = limite;

        // Each value is the index of a digit character in the key, or -1 when that digit is
        // absent.
        int tormenta = mKey.IndexOf('1');
        int viento = mKey.IndexOf('2');
        int cambioATorre = mKey.IndexOf('3');
        float velocidadInicial = mKey.IndexOf('4');
        float maxVelocidad = mKey.IndexOf('5');

        // With '1' in the first 40% of the key, or absent (-1 is always below the bound), tormenta
        // comes from viento and viento becomes 500; with tormenta times rounds above 60% of the
        // length, viento comes from its own parity and tormenta becomes 500; otherwise both keep
        // their raw indices.
        if (tormenta < mKey.Length * 0.4)  //El indice se sale del limite de [0.. 40%]
        {
            // Example: key length 10, '1' at 2, '2' at 5, 3 rounds: 2 < 4, and 5*3 is odd, so tormenta =
            // 30-5 = 25 and viento = 500.
            if ((viento * partidasJugadas) % 2 == 0)
            {
                tormenta = 30 + viento;
            }
            else
            {
                // With '2' absent, viento is -1; with 0 rounds, -1*0 is even, so tormenta = 30 +
                // (-1) = 29.
                tormenta = 30 - viento;
            }
            viento = 500;
        }
        else if (tormenta * partidasJugadas > mKey.Length * 0.6)
        {
            // In C# -1 % 2 is -1, not 0, so an absent '2' takes the odd branch: 30 - (-1) = 31.
            // Example: length 10, '1' at 6, '2' at 3, 2 rounds: 6 is not below 4, 12 > 6, so
            // viento = 27 and tormenta = 500.
            if (viento % 2 == 0)
            {
                viento = 30 + viento;
            }
            else
            {
                viento = 30 - viento;
            }
            tormenta = 500;
        }

        // Zero rounds skip the division. Example: '3' at 7 with 3 rounds gives 7/3 = 2, even, so
        // 20 - 7 = 13; an absent '3' (-1) gives -1/3 = 0 by truncation, so 20 - (-1) = 21.
        if (partidasJugadas != 0)
        {
            if ((cambioATorre/(partidasJugadas)) % 2 == 0)
            {
                cambioATorre = 20 - cambioATorre;
            }
            else
            {
                cambioATorre = 20 + cambioATorre;
            }
        }
        else
        {
            cambioATorre = 20 + cambioATorre;
        }

        // Guards the division below by zero: the value it subtracts.
        if (velocidadInicial == UnityEngine.Mathf.Clamp(partidasJugadas, 1, 10) / 3)
        {
            // Example: 3 rounds give Clamp 3, and 3/3 = 1; with '4' at index 1 the value becomes
            // 1.1, so the next line yields 2 + 1.1/0.1, about 13.
            velocidadInicial += 0.1f;
        }

        // Clamp returns int, so clamp/3 truncates. Example: '4' at 4, 6 rounds: 2 + 4/(4-2) = 4. The
        // guard above keeps the denominator from being zero.
        velocidadInicial = 2 + (velocidadInicial / (velocidadInicial - UnityEngine.Mathf.Clamp(partidasJugadas, 1, 10) / 3));
        // rounds/10 is integer division, so the multiplier is 1 below 10 rounds and 2 from 10 to
        // 19; with fewer than 10 rounds maxVelocidad equals velocidadInicial.
        maxVelocidad = velocidadInicial * (1 + partidasJugadas / 10);

        // The game type is passed as its enum's integer value.
        mNivel = new Level(7, nombre, alturaObjetivo, perfectosObjetivo, puntuacionObjetivo, limitePartida, cambioATorre, velocidadInicial, 0.15f, maxVelocidad, 0, (int)tipo, tormenta, viento);
    }

    #endregion CONSTRUCTOR

    #region PUBLIC_METHODS
    /// <summary>
    /// Appends the player, adopts it as the local user only if none is set yet, and moves mFecha
    /// forward when this player's date is later.
    /// </summary>
    public void AddUsuario(UsuarioOnline usuario)
    {
        mUsuarios.Add(usuario);
        if (mCurrentUsuario == null && UserManager.mUserInternalID.Equals(usuario.mID))
        {
            mCurrentUsuario = usuario;
        }

        if (mFecha.CompareTo(usuario.mFecha) < 0)
        {
            mFecha = usuario.mFecha;
        }
    }

    /// <summary>
    /// Ranks each game 0, 1 or 2: 2 once the local user has a nonzero round score; otherwise 1 when
    /// the game has a single player and 0 when it has more (no local record also counts as
    /// unscored). Lower ranks sort first.
    /// </summary>
    public int CompareTo(object obj)
    {
        PartidaOnline partida = obj as PartidaOnline;
        int userPendiente = 0;
        int cmpPendiente = 0;

        if (partida.mCurrentUsuario == null || partida.mCurrentUsuario.mPuntuacionRonda == 0)
        {

            // Partida pendiente: la puedes reanudar
            if (partida.mUsuarios.Count == 1)
            {
                userPendiente = 1;
            }
            else
            {
                // Son tuyas pero no has jugado aun tu ronda o NO las has visto
                userPendiente = 0;
            }
        }
        else
        {
            // Has jugado tu ronda y has visto sus resultados
            userPendiente = 2;
        }

        if (mCurrentUsuario == null || mCurrentUsuario.mPuntuacionRonda == 0)
        {

            // Partida pendiente: la puedes reanudar
            if (mUsuarios.Count == 1)
            {
                cmpPendiente = 1;
            }
            else
            {
                // Son tuyas pero no has jugado aun tu ronda o NO las has visto
                cmpPendiente = 0;
            }
        }
        else
        {
            // Has jugado tu ronda y has visto sus resultados
            cmpPendiente = 2;
        }


        // Example: this game is scored (2) and the other has one player and no score (1), so
        // 2.CompareTo(1) = 1 and this game sorts after it.
        int cmpPending = cmpPendiente.CompareTo(userPendiente);
        if (cmpPending == 0)
        {
            // Para que esten en orden decreciente
            return partida.mFecha.CompareTo(mFecha);
        }
        else
        {
            return cmpPending;
        }
    }

    public void ToStringDebug()
    {
        // Writes one summary line to the Unity console; it returns nothing.
        UnityEngine.Debug.Log("PartidaOnline: " + " key: " + this.mKey + " nombre: " + this.mNombre + " max user: " + this.mMaxUsuarios + " partidas: " + this.mPartidas + " soy admin: " + this.mSoyAdmin);
    }
    #endregion METODOS

}

/// <summary>
/// One player's record in one online game, with this round's and the previous round's height, time,
/// perfects and score, plus extra value lists.
/// </summary>
public class UsuarioOnline : System.IComparable
{
    #region PUBLIC_FIELDS
    public string mID;
    public string mNombre;
    public TIPO_PARTIDA mTipoPartida;
    public DateTime mFecha;
    public int mOrden;
    /// <summary>
    /// Starts at 0 and is not set anywhere in this class.
    /// </summary>
    public int mClasificacionRonda = 0;
    public int mPuntuacionRonda;
    public int mPuntuacionRondaAnterior;
    public int mAltura;
    public int mAlturaRondaAnterior;
    public float mTiempo;
    public float mTiempoRondaAnterior;
    public int mPerfectos;
    public int mPerfectosRondaAnterior;

    public int mRondasJugadas;
    public int mRondasGanadas;

    public List<double> mDatos;
    public List<double> mDatosRondaAnterior;

    public UsuarioMedalla mMedalla;

    /// <summary>
    /// Chosen in the constructor from the game type: height for ALTURA, perfects for PERFECTOS, and
    /// the round score for both PUNTUACION and TIEMPO.
    /// </summary>
    public int mPuntuacionVisiblePorTipo;
    public int mPuntuacionAnteriorVisiblePorTipo;
    #endregion PUBLIC_FIELDS


    #region Constructor
    /// <summary>
    /// Leaves mDatosRondaAnterior null and both visible scores at 0.
    /// </summary>
    public UsuarioOnline()
    {
        mDatos = new List<double>();
    }

    public UsuarioOnline(string id, string nombre, TIPO_PARTIDA tipoPartida, string fecha, int orden, int puntuacion, int puntuacionRondaAnterior, int jugadas, int ganadas, int altura, int alturaAnterior, float tiempo, float tiempoAnterior, int perfectos, int perfectosAnterior, List<double> datos, List<double> datosAnterior)
    {
        mID = id;
        mNombre = nombre;
        mTipoPartida = tipoPartida;
        mOrden = orden;
        mPuntuacionRonda = puntuacion;
        mRondasJugadas = jugadas;
        mRondasGanadas = ganadas;
        mPuntuacionRondaAnterior = puntuacionRondaAnterior;
        // DateTime.Parse reads the text with the current culture and throws FormatException on
        // text it cannot read.
        mFecha = DateTime.Parse(fecha);
        mDatos = datos;
        mAltura = altura;
        mAlturaRondaAnterior = alturaAnterior;
        mTiempo = tiempo;
        mTiempoRondaAnterior = tiempoAnterior;
        mDatos = datos;
        mDatosRondaAnterior = datosAnterior;
        mPerfectos = perfectos;
        mPerfectosRondaAnterior = perfectosAnterior;

        // A type outside these four cases leaves both visible scores at 0.
        switch (tipoPartida)
        {
            case TIPO_PARTIDA.ALTURA:
                mPuntuacionVisiblePorTipo = mAltura;
                mPuntuacionAnteriorVisiblePorTipo = mAlturaRondaAnterior;
                break;
            case TIPO_PARTIDA.PUNTUACION:
                mPuntuacionVisiblePorTipo = mPuntuacionRonda;
                mPuntuacionAnteriorVisiblePorTipo = mPuntuacionRondaAnterior;
                break;
            case TIPO_PARTIDA.TIEMPO:
                mPuntuacionVisiblePorTipo = mPuntuacionRonda;
                mPuntuacionAnteriorVisiblePorTipo = mPuntuacionRondaAnterior;
                break;
            case TIPO_PARTIDA.PERFECTOS:
                mPuntuacionVisiblePorTipo = mPerfectos;
                mPuntuacionAnteriorVisiblePorTipo = mPerfectosRondaAnterior;
                break;
        }
    }

    /// Comparador orden decreciente
    public int CompareTo(object obj)
    {
        UsuarioOnline usuario = obj as UsuarioOnline;
        // Sorts by previous-round score, highest first. Example: A has 50 and B has 80, so
        // A.CompareTo(B) = 80.CompareTo(50) = 1 and B comes first.
        int cmp = usuario.mPuntuacionRondaAnterior.CompareTo(this.mPuntuacionRondaAnterior);
        if (cmp == 0)
        {
            // On a tie the later date sorts first.
            cmp = usuario.mFecha.CompareTo(this.mFecha);
        }
        return cmp;
    }

    #endregion

}

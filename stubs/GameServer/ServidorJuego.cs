// Stand-in for the game's server: WWWManager's actions (Base64 JSON in and out) and the feedback form, over HTTP on loopback.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace GameServer
{
    /// <summary>
    /// Keeps players, matches, nudges and feedback in memory and answers each request from them.
    /// Replies are Base64 of {"s": true|false, "d": ...}; a match is answered as an object whose
    /// values are its player rows, in the shape ParserOnline reads.
    /// </summary>
    public sealed class ServidorJuego
    {
        class Jugador { public string Id, Nombre, Cloud, So, Token, Idioma, Extra; public int Monedas; }

        class Fila
        {
            public string Id, Nombre;
            public int Orden, Puntuacion, PuntuacionAnterior = -1, Altura, AlturaAnterior, Perfectos, PerfectosAnterior, Jugadas, Ganadas;
            public double Tiempo, TiempoAnterior;
            public List<double> Datos = new List<double>(), DatosAnterior = new List<double>();
            public bool Enviada;
            public DateTime Fecha = DateTime.Now;
        }

        class Partida
        {
            public string Key, Nombre, Admin;
            public int Max, Tipo, Limite, Rondas, SiguienteOrden;
            public bool Publica;
            public List<Fila> Filas = new List<Fila>();
        }

        static readonly JsonSerializerOptions sOpciones = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        readonly object mCerrojo = new object();
        readonly Dictionary<string, Jugador> mJugadores = new Dictionary<string, Jugador>();
        readonly List<Partida> mPartidas = new List<Partida>();
        readonly List<string> mToques = new List<string>();
        readonly List<Dictionary<string, string>> mFeedback = new List<Dictionary<string, string>>();
        HttpListener mListener;
        string mResumen;

        /// <summary>Nudges received, as "sender -> player id @ match key".</summary>
        public IReadOnlyList<string> Toques { get { lock (mCerrojo) return mToques.ToList(); } }

        /// <summary>Feedback forms received, each field name to its decoded value.</summary>
        public IReadOnlyList<Dictionary<string, string>> Feedback { get { lock (mCerrojo) return mFeedback.ToList(); } }

        public void Start(int port)
        {
            mListener = new HttpListener();
            mListener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            mListener.Start();
            HttpListener listener = mListener;
            new Thread(() => Escuchar(listener)) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            if (mListener != null) mListener.Close();
            mListener = null;
        }

        void Escuchar(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) { return; }
                try { Atender(ctx); }
                catch (Exception e) { Console.Error.WriteLine("GameServer: " + e.Message); }
            }
        }

        void Atender(HttpListenerContext ctx)
        {
            string cuerpo;
            using (StreamReader r = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) cuerpo = r.ReadToEnd();
            string accion = ctx.Request.QueryString["action"];
            string respuesta;
            string linea;
            lock (mCerrojo)
            {
                if (accion == null && (ctx.Request.Url.AbsolutePath.EndsWith("formResponse") || cuerpo.StartsWith("entry.")))
                {
                    Dictionary<string, string> campos = new Dictionary<string, string>();
                    foreach (string par in cuerpo.Split('&', StringSplitOptions.RemoveEmptyEntries))
                    {
                        string[] kv = par.Split('=', 2);
                        campos[Desescapar(kv[0])] = kv.Length > 1 ? Desescapar(kv[1]) : "";
                    }
                    mFeedback.Add(campos);
                    respuesta = Cierto("feedback");
                    linea = "feedback " + string.Join(" ", campos.Select(c => c.Key + "=" + c.Value)) + " -> " + mResumen;
                }
                else
                {
                    JsonObject peticion = null;
                    try { peticion = JsonNode.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(cuerpo.Trim()))) as JsonObject; }
                    catch (Exception) { }
                    try { respuesta = peticion == null ? Falso("Peticion-no-valida") : Responder(accion ?? "", peticion); }
                    catch (Exception e) { respuesta = Falso("Erro-servidor: " + e.Message); }
                    linea = (accion ?? "(no action)") + " " + (peticion == null ? "(bad body)" : peticion.ToJsonString(sOpciones)) + " -> " + mResumen;
                }
            }
            byte[] bytes = Encoding.ASCII.GetBytes(respuesta);
            ctx.Response.StatusCode = 200;
            ctx.Response.ContentType = "text/plain";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
            linea = linea.Replace('\n', ' ').Replace('\r', ' ');
            Console.Error.WriteLine(linea.Length > 400 ? linea.Substring(0, 400) + "..." : linea);
        }

        string Responder(string accion, JsonObject p)
        {
            string id = Texto(p, "id");
            if (id == "") return Falso("Peticion-no-valida");
            Jugador jugador;
            mJugadores.TryGetValue(id, out jugador);
            bool registrado = jugador != null && jugador.Nombre != null;
            Partida partida = mPartidas.FirstOrDefault(x => x.Key == Texto(p, "key"));
            Fila fila = partida == null ? null : partida.Filas.FirstOrDefault(f => f.Id == id);
            switch (accion)
            {
                case "createUsuario":
                    {
                        string nombre = Texto(p, "nom");
                        if (nombre == "") return Falso("Peticion-no-valida");
                        if (mJugadores.Values.Any(j => j.Id != id && string.Equals(j.Nombre, nombre, StringComparison.OrdinalIgnoreCase)))
                            return Falso("Ese-usuario-xa-existe");
                        jugador = JugadorDe(id);
                        jugador.Nombre = nombre;
                        jugador.Cloud = Texto(p, "cloud");
                        jugador.So = Texto(p, "so");
                        jugador.Token = Texto(p, "tok");
                        jugador.Monedas = Entero(Texto(p, "m"));
                        jugador.Idioma = Texto(p, "lang");
                        foreach (Partida x in mPartidas)
                            foreach (Fila f in x.Filas.Where(f => f.Id == id)) f.Nombre = nombre;
                        return Cierto(DatosJugador(jugador));
                    }
                case "existeUsuario":
                    if (!registrado) return Falso("no-registrado");
                    if (p.ContainsKey("cloud")) jugador.Cloud = Texto(p, "cloud");
                    if (p.ContainsKey("so")) jugador.So = Texto(p, "so");
                    return Cierto(DatosJugador(jugador));
                case "setMonedas":
                    JugadorDe(id).Monedas = Entero(Texto(p, "m"));
                    return Cierto(new JsonObject { ["id"] = id, ["m"] = JugadorDe(id).Monedas.ToString(CultureInfo.InvariantCulture) });
                case "setExtra":
                    JugadorDe(id).Extra = Texto(p, "e");
                    return Cierto(new JsonObject { ["id"] = id, ["e"] = JugadorDe(id).Extra });
                case "listPartidas":
                    {
                        if (!registrado) return Falso("no-registrado");
                        List<Partida> mias = mPartidas.Where(x => x.Filas.Any(f => f.Id == id)).ToList();
                        if (mias.Count == 0) return Falso("No-Partidas");
                        return Cierto(Lista(mias.ToArray()));
                    }
                case "getPartida":
                    if (partida == null) return Falso("No-Partidas");
                    return Cierto(Lista(partida));
                case "crearPartida":
                    {
                        if (!registrado) return Falso("no-registrado");
                        string key;
                        do key = NuevaKey(); while (mPartidas.Any(x => x.Key == key));
                        partida = new Partida
                        {
                            Key = key,
                            Nombre = Texto(p, "nom"),
                            Admin = id,
                            Max = Math.Max(1, Entero(Texto(p, "max"))),
                            Publica = Texto(p, "p") == "1",
                            Tipo = Entero(Texto(p, "tip")),
                            Limite = Entero(Texto(p, "lim")),
                        };
                        mPartidas.Add(partida);
                        Sentar(partida, id, jugador.Nombre);
                        return Cierto(Lista(partida));
                    }
                case "entrarPartida":
                    if (partida == null) return Falso("No-Partidas");
                    if (fila == null)
                    {
                        if (partida.Filas.Count >= partida.Max) return Falso("Partida-chea");
                        Sentar(partida, id, registrado ? jugador.Nombre : Texto(p, "n"));
                    }
                    return Cierto(Lista(partida));
                case "buscarPartida":
                    partida = mPartidas.FirstOrDefault(x => x.Publica && x.Filas.Count < x.Max && !x.Filas.Any(f => f.Id == id));
                    if (partida == null) return Falso("No-Partidas");
                    Sentar(partida, id, registrado ? jugador.Nombre : Texto(p, "n"));
                    return Cierto(Lista(partida));
                case "invitarAPartida":
                    if (partida == null) return Falso("No-Partidas");
                    if (fila != null) return Falso("xa-en-partida");
                    if (partida.Filas.Count >= partida.Max) return Falso("Partida-chea");
                    if (!registrado) return Falso("no-registrado");
                    Sentar(partida, id, jugador.Nombre);
                    return Cierto(Lista(partida));
                case "enviarToque":
                    if (partida == null) return Falso("No-Partidas");
                    mToques.Add(Texto(p, "nom") + " -> " + id + " @ " + partida.Key);
                    return Cierto(new JsonObject { ["id"] = id, ["key"] = partida.Key, ["nom"] = Texto(p, "nom") });
                case "abandonarPartida":
                    if (fila == null) return Falso("No-Partidas");
                    partida.Filas.Remove(fila);
                    if (partida.Filas.Count == 0)
                    {
                        mPartidas.Remove(partida);
                        return Cierto(new JsonArray());
                    }
                    if (partida.Admin == id) partida.Admin = partida.Filas[0].Id;
                    if (partida.Filas.All(f => f.Enviada)) CerrarRonda(partida);
                    return Cierto(Lista(partida));
                case "enviarPuntuacion":
                    if (fila == null) return Falso("No-Partidas");
                    fila.Puntuacion = Entero(Texto(p, "p"));
                    fila.Tiempo = Decimal(Texto(p, "tim"));
                    fila.Altura = Entero(Texto(p, "alt"));
                    fila.Perfectos = Entero(Texto(p, "per"));
                    fila.Datos = (p["dat"] as JsonArray ?? new JsonArray()).Select(v => Decimal(v == null ? "0" : v.ToString())).ToList();
                    fila.Enviada = true;
                    fila.Fecha = DateTime.Now;
                    if (partida.Filas.All(f => f.Enviada)) CerrarRonda(partida);
                    return Cierto(Lista(partida));
                default:
                    return Falso("Accion-desconecida");
            }
        }

        /// <summary>
        /// Every player has sent the round: the current values become the previous round's, the
        /// best by the match's type (height, perfects, else score) wins, and the counts go up.
        /// </summary>
        static void CerrarRonda(Partida partida)
        {
            Func<Fila, int> valor = partida.Tipo == 0 ? f => f.Altura : partida.Tipo == 3 ? f => f.Perfectos : f => f.Puntuacion;
            int mejor = partida.Filas.Max(valor);
            foreach (Fila f in partida.Filas)
            {
                if (valor(f) == mejor) f.Ganadas++;
                f.Jugadas++;
                f.PuntuacionAnterior = f.Puntuacion;
                f.AlturaAnterior = f.Altura;
                f.TiempoAnterior = f.Tiempo;
                f.PerfectosAnterior = f.Perfectos;
                f.DatosAnterior = f.Datos;
                f.Puntuacion = f.Altura = f.Perfectos = 0;
                f.Tiempo = 0;
                f.Datos = new List<double>();
                f.Enviada = false;
            }
            partida.Rondas++;
        }

        static void Sentar(Partida partida, string id, string nombre)
        {
            partida.Filas.Add(new Fila { Id = id, Nombre = nombre, Orden = partida.SiguienteOrden++ });
        }

        Jugador JugadorDe(string id)
        {
            Jugador j;
            if (!mJugadores.TryGetValue(id, out j)) mJugadores[id] = j = new Jugador { Id = id };
            return j;
        }

        static JsonObject DatosJugador(Jugador j)
        {
            return new JsonObject { ["id"] = j.Id, ["nom"] = j.Nombre, ["m"] = j.Monedas.ToString(CultureInfo.InvariantCulture), ["lang"] = j.Idioma };
        }

        /// <summary>One object per match, its values the player rows keyed by player id.</summary>
        static JsonArray Lista(params Partida[] partidas)
        {
            JsonArray lista = new JsonArray();
            foreach (Partida x in partidas)
            {
                JsonObject filas = new JsonObject();
                foreach (Fila f in x.Filas)
                {
                    filas[f.Id] = new JsonObject
                    {
                        ["k"] = x.Key, ["np"] = x.Nombre, ["ia"] = x.Admin, ["m"] = S(x.Max), ["pj"] = S(x.Rondas),
                        ["ip"] = x.Publica ? "1" : "0", ["tip"] = S(x.Tipo), ["lim"] = S(x.Limite),
                        ["iu"] = f.Id, ["n"] = f.Nombre, ["o"] = S(f.Orden),
                        ["f"] = f.Fecha.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture),
                        ["pr"] = S(f.Puntuacion), ["pra"] = S(f.PuntuacionAnterior),
                        ["alt"] = S(f.Altura), ["alta"] = S(f.AlturaAnterior),
                        // Whole seconds: float.Parse reads them alike in every culture.
                        ["tim"] = S((int)Math.Round(f.Tiempo)), ["tima"] = S((int)Math.Round(f.TiempoAnterior)),
                        ["per"] = S(f.Perfectos), ["pera"] = S(f.PerfectosAnterior),
                        ["rj"] = S(f.Jugadas), ["rg"] = S(f.Ganadas),
                        ["dat"] = new JsonArray(f.Datos.Select(d => (JsonNode)d).ToArray()),
                        ["data"] = new JsonArray(f.DatosAnterior.Select(d => (JsonNode)d).ToArray()),
                    };
                }
                lista.Add(filas);
            }
            return lista;
        }

        static string S(int n) { return n.ToString(CultureInfo.InvariantCulture); }

        static string NuevaKey()
        {
            const string letras = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
            char[] key = new char[10];
            for (int i = 0; i < key.Length; i++) key[i] = letras[Random.Shared.Next(letras.Length)];
            return new string(key);
        }

        static string Texto(JsonObject o, string clave)
        {
            JsonNode v = o[clave];
            if (v == null) return "";
            return v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : v.ToJsonString();
        }

        /// <summary>A number written in any culture ("12.5" or "12,5").</summary>
        static double Decimal(string s)
        {
            double d;
            return double.TryParse(s.Trim().Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out d) && double.IsFinite(d) ? d : 0;
        }

        static int Entero(string s) { return (int)Math.Round(Decimal(s)); }

        static string Desescapar(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }

        string Cierto(JsonNode d) { return Respuesta(true, d); }

        string Falso(string d) { return Respuesta(false, d); }

        /// <summary>The reply's text; its summary (s, and d when it is a string or a match list) goes to the log line.</summary>
        string Respuesta(bool s, JsonNode d)
        {
            mResumen = (s ? "true" : "false") + (d is JsonArray a ? " " + a.Count + " match(es)" : d is JsonValue ? " " + d.ToJsonString(sOpciones) : "");
            string json = new JsonObject { ["s"] = s, ["d"] = d }.ToJsonString(sOpciones);
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
        }
    }
}

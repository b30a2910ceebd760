/*
 * Plays the game through Escenas.Ejecutar and checks the screen lines that Linea returns, along
 * with prefs, engine objects and an HTTP listener that receives the game's request. The
 * constructor gives each test a new prefs file and then freshly loaded scenes, in that order.
 * Engine, GUI, Input and PlayerPrefs are static and shared, so the assembly attribute runs the
 * tests one at a time.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game played through ejemplo's scenes and commands, as a player would.
public class JuegoTests : IDisposable
{
    /// <summary>
    /// Straight up at x 400, from y 200 to 1000 in touch pixels from the bottom left.
    /// </summary>
    const string Disparo = "deslizar 400 200 400 1000";
    /// <summary>
    /// Static field initializers run before the static constructor, so the port is known when the
    /// proxy is set.
    /// </summary>
    static readonly int puertoRanking = PuertoLibre();

    // Every request of the game goes to 127.0.0.1, where the ranking test listens.
    static JuegoTests() => HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + puertoRanking);

    public JuegoTests()
    {
        // A new file per test keeps one test's nick and record out of the next; it is set before
        // Cargar, whose frames already run the first menu.
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        Escenas.Cargar();
    }

    public void Dispose() => File.Delete(PlayerPrefs.path);

    static int PuertoLibre()
    {
        // Port 0 lets the system choose a free port, which Stop releases for the ranking listener.
        var socket = new TcpListener(IPAddress.Loopback, 0);
        socket.Start();
        var puerto = ((IPEndPoint) socket.LocalEndpoint).Port;
        socket.Stop();
        return puerto;
    }

    /// <summary>
    /// Runs the commands in order and returns only the last one's line; earlier lines are dropped.
    /// </summary>
    static string Jugar(params string[] ordenes) => ordenes.Aggregate("", (_, orden) => Escenas.Ejecutar(orden));

    /// <summary>
    /// As ElNickSeGuardaYAbreElMenuPrincipal checks, this tap saves the typed nick and opens
    /// MenuPrincipal.
    /// </summary>
    static string AlMenu() => Jugar("escribir Ana", "tocar 400 910");

    static string AlJuego()
    {
        AlMenu();
        // This tap shows the loading screen; 0.2 s, six frames, later the game scene is running.
        return Jugar("tocar 400 440", "esperar 0.2");
    }

    // Shoots the ball and lets it go; with a goal it enters the goal's trigger first.
    static string Balon(string gol = null) =>
        gol == null ? Jugar(Disparo, "esperar 1.6") : Jugar(Disparo, "choque " + gol, "esperar 1.6");

    static ArbitroControl Arbitro => GameObject.Find("ArbitroControl").GetComponent<ArbitroControl>();
    static GameObject BalonEnJuego => GameObject.Find("Balon(Clone)");
    static Vector3 Fuerza => BalonEnJuego.GetComponent<Rigidbody>().addedForce;
    /// <summary>
    /// Heading in degrees about the y axis, 0 along +z and positive toward +x: (1, 0, 1) gives 45.
    /// </summary>
    static double Rumbo(Vector3 v) => Math.Atan2(v.x, v.z) * 180 / Math.PI;

    [Fact]
    public void ElNickSeGuardaYAbreElMenuPrincipal()
    {
        Assert.StartsWith("MenuPrincipal:", AlMenu());
        Assert.Equal("Ana", PlayerPrefs.GetString("NickJugador"));
    }

    [Fact]
    public void UnNickVacioSeQuedaYUnoLargoSeCortaA25()
    {
        Assert.StartsWith("MenuNick:", Jugar("tocar 400 910"));
        // Of the 30 typed characters the field keeps the first 25.
        Assert.Contains("[abcdefghijklmnopqrstuvwxy]", Jugar("escribir abcdefghijklmnopqrstuvwxyz0123"));
        Jugar("tocar 400 910");
        Assert.Equal("abcdefghijklmnopqrstuvwxy", PlayerPrefs.GetString("NickJugador"));
    }

    [Fact]
    public void ElMenuSigueAlIdiomaYMuestraElRecord()
    {
        PlayerPrefs.SetInt("PuntuacionMasAlta", 120);
        Assert.Contains("fondoEnEs \"120\"", AlMenu());
        Assert.Contains("fondoEnEn", Jugar("tocar 690 1150"));
        // The chosen language survives reloading every scene.
        Escenas.Cargar();
        Assert.Contains("fondoEnEn", AlMenu());
        Assert.Contains("fondoEnEs", Jugar("tocar 530 1150"));
    }

    [Fact]
    public void LosBotonesDelMenuAbrenJuegoRankingTiendaYSalen()
    {
        AlMenu();
        Assert.Contains("abrir https://play.google.com/store/apps/developer?id=Zalreren+Android", Jugar("tocar 400 780"));
        Jugar("tocar 400 950");
        Assert.True(Application.quit);
        Assert.StartsWith("MenuRanking:", Jugar("tocar 400 610"));
        Escenas.Cargar();
        AlMenu();
        Assert.Contains("fondoCargando", Jugar("tocar 400 440"));
        Assert.StartsWith("EscenaJuego:", Jugar("esperar 0.2"));
    }

    [Fact]
    public void ElJuegoEmpiezaConUnBalonQueMiraALaPorteriaYLaCamaraDetras()
    {
        Assert.Contains("texturaPuntuacion texturaGoles \"P: 0\" \"B: 5\"", AlJuego());
        var balon = BalonEnJuego.transform;
        var camara = GameObject.Find("Main Camera").transform.position;
        var porteria = GameObject.Find("PuntoReferencia").transform.position;
        Assert.Equal(Rumbo(porteria - balon.position), Rumbo(balon.rotation * new Vector3(0, 0, 1)), 3);
        Assert.Equal(balon.position.z - 8, camara.z, 3);
        Assert.Equal(balon.position.x * 1.5f, camara.x, 3);
        Assert.Equal(3.88989f, camara.y);
    }

    [Fact]
    public void UnDeslizamientoHaciaArribaDisparaUnaVezHaciaDondeMiraElBalon()
    {
        AlJuego();
        var inicio = BalonEnJuego.GetComponent<ControladorTouch>().rotacionYIni;
        Jugar("deslizar 400 200 440 1000");
        var fuerza = Fuerza;
        // Horizontal size of the summed force; Rumbo then measures its turn from the ball's
        // starting heading.
        Assert.Equal(12050, Math.Sqrt(fuerza.x * fuerza.x + fuerza.z * fuerza.z), 1);
        Assert.Equal(inicio + 4.8, Rumbo(fuerza), 2);
        // Part 1 of the line is "fuerza (x, y, z)"; Substring(7) drops "fuerza ", and an unchanged
        // sum 0.5 s later shows the swipe fired once.
        Assert.Equal(fuerza.ToString(), Jugar("esperar 0.5").Split(" | ")[1].Substring(7));
    }

    [Fact]
    public void ArrastrarDeLadoTrasElDisparoDaEfectoAlBalon()
    {
        AlJuego();
        Jugar(Disparo);
        var fuerza = Fuerza;
        Jugar("deslizar 400 600 700 600");
        Assert.True(Fuerza.x > fuerza.x + 50);
    }

    [Fact]
    public void ElDisparoSubeConLaAlturaGiraHastaSuLimiteYNoSaleSiEsCorto()
    {
        AlJuego();
        Jugar("deslizar 400 200 400 700");
        var bajo = Fuerza.y;
        Jugar("esperar 1.6", "deslizar 100 200 700 1000");
        Assert.True(Fuerza.y > bajo);
        // A swipe far to the side stops at desvioRealMax less 0.1 degrees.
        Assert.Equal(BalonEnJuego.GetComponent<ControladorTouch>().desvioRealMax - 0.1, Rumbo(Fuerza), 2);
        Jugar("esperar 1.6", "deslizar 400 200 400 300");
        Assert.Equal("(0.0, -46.0, 0.0)", Fuerza.ToString());
    }

    [Fact]
    public void LosGolesSumanPorRachaUnaVezPorBalonYCadaCincoDanUnBalon()
    {
        AlJuego();
        // The asserted totals fit goal value times streak: 30×1, a second goal of the same ball
        // ignored, then 50×2 = 130, 10×3 = 160, 10×4 = 200, 10×5 = 250, and the fifth goal in a
        // row adds a ball.
        Assert.Contains("\"P: 30\" \"B: 5\"", Jugar(Disparo, "choque PorteriaGol30"));
        Assert.Contains("cartel Puntuacion30(Clone)", Jugar("choque PorteriaGol50"));
        Assert.Contains("\"P: 30\" \"B: 5\"", Jugar("esperar 1.6"));
        Assert.Contains("\"P: 130\"", Balon("PorteriaGol50"));
        Balon("PorteriaGol10");
        Assert.Contains("\"P: 200\" \"B: 5\"", Balon("PorteriaGol10"));
        Assert.Contains("\"P: 250\" \"B: 6\"", Jugar(Disparo, "choque PorteriaGol10"));
    }

    [Fact]
    public void ElPorteroSeLanzaUnaVezPorPlanoYVuelveAQuieto()
    {
        AlJuego();
        Assert.Contains("portero animacionLanzarseDerechaAlto x -2.24", Jugar("choque PlanoIA1"));
        // PlanoIA3 does not change the dive; after PlanoIAFinalColision the next plane starts a
        // new one.
        Assert.Contains("portero animacionLanzarseDerechaAlto x -2.24", Jugar("choque PlanoIA3"));
        Assert.Contains("portero animacionLanzarseIzquierdaBajo x 1.14", Jugar("choque PlanoIAFinalColision", "choque PlanoIA3_3"));
        Assert.Contains("portero animacionParadaFrontal x 0.00", Jugar("choque PlanoIAFinalColision", "choque PlanoIAFinal"));
        // The save still shows 1.4 s later, and the keeper is back at rest 0.2 s after that.
        Assert.Contains("portero animacionParadaFrontal", Jugar("esperar 1.4"));
        Assert.Contains("portero animacionQuieto", Jugar("esperar 0.2"));
    }

    [Fact]
    public void UnFalloMuestraElCartelYLuegoPierdeBalonYRachaYTraeOtro()
    {
        AlJuego();
        Balon("PorteriaGol10");
        // After a miss no sign shows for the first 0.6 s; the next 0.2 s shows objetoInvocado
        // while the ball count is unchanged.
        Assert.DoesNotContain("cartel", Jugar("choque PlanoIA1", Disparo, "esperar 0.6"));
        Assert.Matches("\"B: 5\".*cartel objetoInvocado", Jugar("esperar 0.2"));
        // Then a ball is lost, the streak resets and a new ball waits with no force.
        Assert.Contains("\"B: 4\" | fuerza (0.0, 0.0, 0.0) | portero animacionQuieto x 0.00", Jugar("esperar 0.7"));
        Assert.Equal(0, Arbitro.golesSeguidos);
    }

    [Fact]
    public void AlPerderElUltimoBalonAcabaYGuardaElRecordSoloSiSeSupera()
    {
        PlayerPrefs.SetInt("PuntuacionMasAlta", 40);
        AlJuego();
        Balon("PorteriaGol30");
        for (var i = 0; i < 5; i++)
            Balon();
        // Linea reads the screen without running another frame.
        Assert.Contains("fondoGameOver \"30\" \"40\"", Escenas.Linea());
        Assert.Equal(40, PlayerPrefs.GetInt("PuntuacionMasAlta"));
        Assert.Contains("\"P: 0\" \"B: 5\" | fuerza (0.0, 0.0, 0.0)", Jugar("tocar 400 870"));
        Balon("PorteriaGol50");
        for (var i = 0; i < 5; i++)
            Balon();
        // 50 beats the stored 40, so both the score and the record read 50.
        Assert.Contains("fondoGameOver \"50\" \"50\"", Escenas.Linea());
        Assert.StartsWith("MenuPrincipal:", Jugar("tocar 400 1000"));
    }

    [Fact]
    public void AlAcabarMandaNickPuntuacionEIdAlRankingYGuardaSuRespuesta()
    {
        using var ranking = new HttpListener();
        // Listens on the port the proxy points at, so the game's request arrives here whatever
        // host it names.
        ranking.Prefixes.Add("http://*:" + puertoRanking + "/");
        ranking.Start();
        var peticion = ranking.GetContextAsync().ContinueWith(t =>
        {
            t.Result.Response.OutputStream.Write("7"u8);
            t.Result.Response.Close();
            return t.Result.Request;
        });
        AlJuego();
        Balon("PorteriaGol10");
        for (var i = 0; i < 5; i++)
            Balon();
        Assert.True(peticion.Wait(10000));
        var consulta = peticion.Result.QueryString;
        Assert.EndsWith("/waterpolo.php", peticion.Result.Url.AbsolutePath);
        Assert.Equal(new[] { "Ana", "10", SystemInfo.deviceUniqueIdentifier },
            new[] { consulta["nombreJugador"], consulta["puntuacionJugador"], consulta["idUnico"] });
        // The reply arrives on another thread; frames keep the engine resuming coroutines until
        // textoRank is set, at most 100 times 10 ms.
        for (var i = 0; i < 100 && Arbitro.textoRank == null; i++)
        {
            Thread.Sleep(10);
            Engine.Frame();
        }
        Assert.Equal("7", Arbitro.textoRank);
    }
}

// Starts the game without Unity: does the engine's part, building the four scenes from the game's
// scripts with blank placeholder art, and plays the player's commands typed on standard input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class Escenas
{
    // Milliseconds that each frame lasts; the tests run frames at once.
    public static int duracionCuadro;

    /// <summary>
    /// Runs each line of standard input as a command and prints the resulting screen, until input
    /// ends or the game calls Application.Quit.
    /// </summary>
    public static void Main()
    {
        // The stub's 1/30 s gives (int)33.3 = 33 ms; only Main sets it, so without Main frames do
        // not sleep.
        duracionCuadro = (int) (Time.deltaTime * 1000);
        PlayerPrefs.path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".waterpolo-prefs.json");
        Cargar();
        Console.WriteLine(Linea());
        string orden;
        while (!Application.quit && (orden = Console.ReadLine()) != null)
            Console.WriteLine(Ejecutar(orden));
    }

    // Registers the scenes in build order and opens MenuNick.
    public static void Cargar()
    {
        // Clearing lets Cargar run again; the order of the adds sets the level indexes that
        // LoadLevel(int) and Linea use.
        Engine.levels.Clear();
        Engine.levels.Add(("MenuNick", () => Arte(new GameObject("MenuNick").AddComponent<MenuNick>())));
        Engine.levels.Add(("MenuPrincipal", () => Arte(new GameObject("MenuPrincipal").AddComponent<MenuPrincipal>())));
        Engine.levels.Add(("EscenaJuego", EscenaJuego));
        Engine.levels.Add(("MenuRanking", () => { }));
        Application.quit = false;
        Application.LoadLevel("MenuNick");
        // LoadLevel only marks MenuNick pending: the first frame builds it at its end, the second
        // runs its Start, Update and OnGUI.
        Cuadro();
        Cuadro();
    }

    static void EscenaJuego()
    {
        new GameObject("Main Camera");
        new GameObject("PuntoReferencia").transform.position = new Vector3(0, 1.089657f, 22.56628f);
        var portero = new GameObject("Portero");
        portero.transform.position = new Vector3(0, -0.2957822f, 22.56628f);
        portero.AddComponent<Animation>();
        portero.AddComponent<Portero>().animaciones = Enumerable.Range(0, 6).Select(i => new AnimationClip()).ToArray();
        // Each of these gets a Collider so the choque command can pass it to the ball.
        foreach (var nombre in ("PorteriaGol10 PorteriaGol30 PorteriaGol50 PlanoIA1 PlanoIA1_1 PlanoIA2 PlanoIA2_2 PlanoIA3 "
                                + "PlanoIA3_3 PlanoIA4 PlanoIA4_4 PlanoIAFinal PlanoIAFinalColision").Split(' '))
            new GameObject(nombre).AddComponent<Collider>();

        // Prefabs stay out of the scene; Instantiate copies the ball's components onto
        // Balon(Clone), the name Ejecutar and Linea search for.
        var balon = Engine.Prefab("Balon");
        balon.AddComponent<ControladorTouch>().cartelMiss = Engine.Prefab("CartelMiss");
        var rebotes = balon.AddComponent<ControladorRebotes>();
        rebotes.puntuacion10 = Engine.Prefab("Puntuacion10");
        rebotes.puntuacion30 = Engine.Prefab("Puntuacion30");
        rebotes.puntuacion50 = Engine.Prefab("Puntuacion50");
        balon.AddComponent<Rigidbody>();
        balon.AddComponent<Collider>();

        var arbitro = Arte(new GameObject("ArbitroControl").AddComponent<ArbitroControl>());
        arbitro.balon = balon;
        // Found only because the camera was created first in this method.
        arbitro.camaraPricipal = GameObject.Find("Main Camera");
    }

    // Blank placeholder textures, named after their fields.
    static T Arte<T>(T guion) where T : MonoBehaviour
    {
        // GetFields without flags returns only public fields, so private Texture2D fields stay
        // null.
        foreach (var campo in typeof(T).GetFields().Where(c => c.FieldType == typeof(Texture2D)))
            campo.SetValue(guion, new Texture2D { name = campo.Name });
        return guion;
    }

    // Plays one command and answers the line that shows the screen.
    public static string Ejecutar(string orden)
    {
        // An unknown first word only runs the final frame; a missing argument throws
        // IndexOutOfRangeException.
        var partes = orden.Split(' ');
        switch (partes[0])
        {
            case "escribir":
                // Skips "escribir ": "escribir Ana" types "Ana", and a bare "escribir" types an
                // empty string.
                GUI.typed = orden.Substring(Math.Min(orden.Length, 9));
                Cuadro();
                break;
            case "tocar":
                GUI.click = new Vector2(Numero(partes[1]), Numero(partes[2]));
                Cuadro();
                break;
            case "deslizar":
                float x1 = Numero(partes[1]), y1 = Numero(partes[2]), x2 = Numero(partes[3]), y2 = Numero(partes[4]);
                // Six one-frame touches: Began, four Moved at quarter steps, Ended; from y 200 to
                // 1000 the Moved points are 400, 600, 800 and 1000.
                Tocar(TouchPhase.Began, x1, y1);
                for (var i = 1; i <= 4; i++)
                    Tocar(TouchPhase.Moved, x1 + (x2 - x1) * i / 4, y1 + (y2 - y1) * i / 4);
                Tocar(TouchPhase.Ended, x2, y2);
                break;
            case "choque":
                // The ball's components get OnTriggerEnter with the named object's Collider; an
                // unknown name or no ball throws NullReferenceException.
                GameObject.Find("Balon(Clone)").SendMessage("OnTriggerEnter", GameObject.Find(partes[1]).GetComponent<Collider>());
                Cuadro();
                break;
            case "esperar":
                // Seconds to frames: 1.6 / (1/30) rounds to 48, and 0.2 to 6.
                for (var i = 0; i < Math.Round(Numero(partes[1]) / Time.deltaTime); i++)
                    Cuadro();
                break;
        }
        // This frame runs the Start and OnGUI of a level loaded at the end of the previous one, so
        // the line shows it.
        Cuadro();
        return Linea();
    }

    static void Cuadro()
    {
        Engine.Frame();
        Thread.Sleep(duracionCuadro);
    }

    static float Numero(string texto) => float.Parse(texto, CultureInfo.InvariantCulture);

    static void Tocar(TouchPhase fase, float x, float y)
    {
        Input.touches = new[] { new Touch { phase = fase, position = new Vector2(x, y) } };
        Cuadro();
        // Cleared after one frame so later Updates do not see the touch again.
        Input.touches = new Touch[0];
    }

    // The level, what the screen drew and, in the game, the ball's added force, the keeper's
    // clip and place, and the signs shown.
    public static string Linea()
    {
        // GUI.drawn is cleared each frame, so this is only the last frame's drawing.
        var linea = Engine.levels[Application.loadedLevel].name + ": " + string.Join(" ", GUI.drawn);
        var balon = GameObject.Find("Balon(Clone)");
        if (balon)
            linea += " | fuerza " + balon.GetComponent<Rigidbody>().addedForce;
        var portero = GameObject.Find("Portero");
        if (portero)
            linea += " | portero " + portero.GetComponent<Animation>().playing + " x " + portero.transform.position.x.ToString("F2", CultureInfo.InvariantCulture);
        var carteles = Engine.scene.Where(o => o.name.StartsWith("Puntuacion") || o.name == "objetoInvocado").Select(o => " " + o.name);
        if (carteles.Any())
            linea += " | cartel" + string.Concat(carteles);
        if (Application.openedURL != null)
            linea += " | abrir " + Application.openedURL;
        // Cleared once reported, so a URL shows on one line only.
        Application.openedURL = null;
        return linea;
    }
}

/*
 * Runs one round of the shooting game. Whenever numeroInvocacion is nonzero it spawns a ball and
 * moves the camera and goalkeeper into place. It draws the score and remaining balls on a GUI
 * scaled from a 400x640 layout, and shows the game-over screen. Other scripts drive it through its
 * public fields: ControladorTouch sets numeroInvocacion back to 1 and takes away balls, and
 * ControladorRebotes adds to puntuacionTotal and the streak counters. GameOver saves a new best
 * score in PlayerPrefs and starts a coroutine that sends the score over HTTP.
 */
#region

using System.Collections;
using UnityEngine;
using Debug = UnityEngine.Debug;

#endregion

public class ArbitroControl : MonoBehaviour
{
    /// <summary>
    /// All GUI rectangles are written for this resolution, and OnGUI scales them by the screen size
    /// divided by these values.
    /// </summary>
    private float originalWidth = 400f;
    private float originalHeight = 640f;
    private Vector3 scale;

    public GUIStyle estiloTextos;
    public GUIStyle estiloTextosPeq;
    public GUIStyle estiloEnBlanco;

    public Texture2D fondoGameOver;

    public GameObject balon;
    public GameObject camaraPricipal;

    /// <summary>
    /// golesSeguidos is the streak multiplier for goal points. golesSeguidosPuntuacion counts
    /// toward a bonus ball. ControladorTouch resets both on a miss.
    /// </summary>
    public int golesSeguidos;
    public int golesSeguidosPuntuacion;
    public int puntuacionTotal;

    public Texture2D texturaPuntuacion;
    public Texture2D texturaGoles;

    public bool gameOver;

    public string textoRank;

    /// <summary>
    /// Any nonzero value spawns a ball on the next Update. Starting at 1 gives the first ball at
    /// scene start, and InvocarPelota sets it back to 0 so each request spawns one ball.
    /// </summary>
    public int numeroInvocacion = 1;
    public int balonesDisponibles = 5;

    private void Update()
    {
        if (numeroInvocacion != 0)
            InvocarPelota(numeroInvocacion);
    }

    /// <summary>
    /// Looks up PuntoReferencia and Portero by name on every call, so both objects must exist in
    /// the scene.
    /// </summary>
    private void InvocarPelota(int numeroInvocacionPelota)
    {
        var puntoReferencia = GameObject.Find("PuntoReferencia");
        var portero = GameObject.Find("Portero");

        var ejeZ = Random.Range(0f, 12.54982f);
        // With these constants the ball's X falls in [-10.84542, 9.84542] and its Z in [0,
        // 12.54982].
        var ejeX = Random.Range(0f, 20.69084f) - 10.84542f;

        var instantiateObject = (GameObject) Instantiate(balon, new Vector3(ejeX, 1.089657f, ejeZ), Quaternion.identity);
        instantiateObject.transform.LookAt(puntoReferencia.transform);

        // The camera is pushed 1.5 times as far sideways as the ball. For example, a ball at x = 4
        // puts the camera at x = 6, 8 units behind the ball on Z, turned to face the reference
        // point.
        ejeX += ejeX/2;

        camaraPricipal.transform.position = new Vector3(ejeX, 3.88989f, ejeZ - 8f);
        camaraPricipal.transform.rotation = Quaternion.identity;

        camaraPricipal.transform.LookAt(puntoReferencia.transform);

        numeroInvocacion = 0;


        // Puts the keeper back at its start position in the idle state, so a dive from the last
        // shot does not carry over.
        portero.transform.position = new Vector3(0, -0.2957822f, 22.56628f);
        var controlPortero = portero.GetComponent<Portero>();
        controlPortero.estadoActual = (int) Portero.estado.Quieto;
    }

    private void OnGUI()
    {
        // For example, an 800x1280 screen gives a scale of (2, 2). The old GUI.matrix is saved
        // here and restored at the end, so later GUI drawing uses the unscaled matrix.
        scale.x = Screen.width/originalWidth;
        scale.y = Screen.height/originalHeight;
        scale.z = 1;
        var svMat = GUI.matrix;

        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scale);

        GUI.DrawTexture(new Rect(-30, 10, 170, 65), texturaPuntuacion);
        GUI.DrawTexture(new Rect(250, 10, 140, 65), texturaGoles);

        GUI.Label(new Rect(22, 29, 170, 65), "P: " + puntuacionTotal, estiloTextosPeq);
        GUI.Label(new Rect(280, 29, 140, 65), "B: " + balonesDisponibles, estiloTextosPeq);

        if (gameOver)
        {
            GUI.DrawTexture(new Rect(0, 0, 400, 640), fondoGameOver);
            GUI.Label(new Rect(150f, 205, 100, 100), "" + puntuacionTotal, estiloTextos);
            GUI.Label(new Rect(150f, 305, 100, 100), "" + PlayerPrefs.GetInt("PuntuacionMasAlta"), estiloTextos);

            // Both buttons are invisible over the game-over background: the first reloads the
            // current scene, the second loads MenuPrincipal.
            if (GUI.Button(new Rect(110f, 410f, 178f, 55f), string.Empty, estiloEnBlanco))
                Application.LoadLevel(Application.loadedLevel);

            if (GUI.Button(new Rect(110f, 470f, 178f, 55f), string.Empty, estiloEnBlanco))
                Application.LoadLevel("MenuPrincipal");
        }

        GUI.matrix = svMat;
    }

    public void GameOver()
    {
        // ControladorTouch keeps calling this every frame once the balls run out, so the flag
        // makes the upload and the best-score check happen only once.
        if (!gameOver)
        {
            StartCoroutine(MandarInfoPuntuacion());

            if (PlayerPrefs.GetInt("PuntuacionMasAlta") < puntuacionTotal)
                PlayerPrefs.SetInt("PuntuacionMasAlta", puntuacionTotal);

            print("Juego Game Over");
            gameOver = true;
        }
    }

    /// <summary>
    /// Sends the stored nick (URL-escaped), the total score and the device identifier as query
    /// parameters. It waits for the reply and keeps the reply text in textoRank.
    /// </summary>
    private IEnumerator MandarInfoPuntuacion()
    {
        var hs_get = new WWW("http://zalreren.example/admin/Aplicaciones/waterpolo.php?nombreJugador=" + WWW.EscapeURL(PlayerPrefs.GetString("NickJugador")) + "&puntuacionJugador=" + puntuacionTotal + "&idUnico=" + SystemInfo.deviceUniqueIdentifier);

        yield return hs_get;

        textoRank = string.Empty + hs_get.text;

        Debug.Log("Datos subidos a la base de datos");
    }
}

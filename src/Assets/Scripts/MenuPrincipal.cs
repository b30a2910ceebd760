/*
 * Draws the main menu on the 400x640 scaled GUI: a background chosen by the IdiomaEscogido
 * preference, invisible buttons, and the stored best score. The buttons lead to play, ranking, an
 * external page, quitting and two language choices. Play does not load at once. It starts a short
 * timer so the loading image is drawn before EscenaJuego loads.
 */
using UnityEngine;

public class MenuPrincipal : MonoBehaviour
{
    private float originalWidth = 400f;
    private float originalHeight = 640f;
    private Vector3 scale;

    public Texture2D fondoEnEs;
    public Texture2D fondoEnEn;

    public Texture2D fondoCargando;

    public GUIStyle estiloTextos;

    public GUIStyle estiloEnBlanco;

    private float tiempoCargando;

    private void OnGUI()
    {
        scale.x = Screen.width/originalWidth;
        scale.y = Screen.height/originalHeight;
        scale.z = 1;
        var svMat = GUI.matrix;

        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scale);

        // An unset key reads as 0. Any value other than 0 or 1 draws no background.
        if (PlayerPrefs.GetInt("IdiomaEscogido") == 0)
            GUI.DrawTexture(new Rect(0, 0, 400, 640), fondoEnEs);

        else if (PlayerPrefs.GetInt("IdiomaEscogido") == 1)
            GUI.DrawTexture(new Rect(0, 0, 400, 640), fondoEnEn);

        // A value just above zero starts the loading countdown handled at the end of OnGUI.
        if (GUI.Button(new Rect(50f, 190f, 300f, 65f), string.Empty, estiloEnBlanco))
            tiempoCargando = 0.1f;

        if (GUI.Button(new Rect(50f, 275f, 300f, 65f), string.Empty, estiloEnBlanco))
            Application.LoadLevel("MenuRanking");

        if (GUI.Button(new Rect(50f, 360f, 300f, 65f), string.Empty, estiloEnBlanco))
            Application.OpenURL("https://play.google.com/store/apps/developer?id=Zalreren+Android");

        if (GUI.Button(new Rect(50f, 445f, 300f, 65f), string.Empty, estiloEnBlanco))
            Application.Quit();

        // The two language buttons only write the preference. The background switches on the next
        // OnGUI call.
        if (GUI.Button(new Rect(230, 535f, 70f, 80f), string.Empty, estiloEnBlanco))
            PlayerPrefs.SetInt("IdiomaEscogido", 0);
        if (GUI.Button(new Rect(310, 535f, 70f, 80f), string.Empty, estiloEnBlanco))
            PlayerPrefs.SetInt("IdiomaEscogido", 1);


        GUI.Label(new Rect(70, 570, 100, 40), "" + PlayerPrefs.GetInt("PuntuacionMasAlta"), estiloTextos);


        // tiempoCargando advances by frame time on each OnGUI call while the loading image is
        // shown. The scene loads once it passes 0.2, so at least 0.1 s after the press.
        if (tiempoCargando > 0)
        {
            GUI.DrawTexture(new Rect(0, 0, 400, 640), fondoCargando);
            tiempoCargando += 1f*Time.deltaTime;
        }

        if (tiempoCargando > 0.2f)
            Application.LoadLevel("EscenaJuego");

        GUI.matrix = svMat;
    }
}

/*
 * Shows the nickname screen on the 400x640 scaled GUI. The nick is edited in a text field capped
 * at 25 characters. Pressing the invisible button with a non-empty nick saves it under
 * NickJugador, which ArbitroControl later sends with the score, and loads MenuPrincipal.
 */
#region

using UnityEngine;

#endregion

public class MenuNick : MonoBehaviour
{
    private float originalWidth = 400f;
    private float originalHeight = 640f;
    private Vector3 scale;

    public Texture2D fondoPrincipal;

    public GUIStyle estiloEnBlanco;
    public GUIStyle estiloPuntos;

    public string nickJugador;

    private void OnGUI()
    {
        scale.x = Screen.width/originalWidth;
        scale.y = Screen.height/originalHeight;
        scale.z = 1;
        var svMat = GUI.matrix;

        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.identity, scale);

        GUI.DrawTexture(new Rect(0, 0, 400, 640), fondoPrincipal);

        nickJugador = GUI.TextField(new Rect(61, 313, 280, 60),nickJugador, 25, estiloPuntos);

        if (GUI.Button(new Rect(50f, 420f, 300f, 70f), string.Empty, estiloEnBlanco))
        {
            // With an empty field the press does nothing and the player stays on this screen.
            if (nickJugador != string.Empty)
            {
                PlayerPrefs.SetString("NickJugador", nickJugador);
                Application.LoadLevel("MenuPrincipal");
            }
        }
            

        GUI.matrix = svMat;
    }
}

/*
 * Turns one swipe into a shot and manages the ball's life afterwards. While the finger is down and
 * no force has been applied, CalcularLogica turns the ball sideways by the horizontal drag.
 * Lifting the finger after an upward swipe marks the touch finished, and AplicarFuerzaLogica
 * pushes the ball once forward and up. Dragging after the shot adds sideways curve through
 * AplicarFuerzaEfecto. A timer then shows a miss sign if ControladorRebotes recorded no goal.
 * Later it charges the miss and either requests a new ball from ArbitroControl and destroys this
 * one, or ends the game.
 */
#region

using UnityEngine;

#endregion

public class ControladorTouch : MonoBehaviour
{
    /// <summary>
    /// touchActivo uses three states: 0 (touchSinIniciar) means not started, 1 means started, 2
    /// means finished.
    /// </summary>
    private int touchIniciado = 1;
    private int touchFinalizado = 2;

    public float posTouchX;
    public float posTouchY;

    public float posTouchXIni;
    public float posTouchYIni;

    public int touchActivo;

    private int touchSinIniciar;

    public bool fuerzaAplicada;
    public bool controlRebotes;

    /// <summary>
    /// Curve strength. AplicarFuerzaEfecto raises it by 1.5 per second while it is below 10 and
    /// multiplies the drag by it.
    /// </summary>
    public float efectoBalon = 0.06f;

    public float savePosTouchX;
    public float savePosTouchY;

    private bool lanzamientoIniciado;

    private bool velocidadDerecha;
    private bool velocidadIzquierda;
    private bool velocidadArriba;
    private bool velocidadAbajo;

    public float fuerzaEnX;
    public float fuerzaEnY;
    public float fuerzaEnZ;

    public float renovarFuerzas;

    public float fuerVelX;
    public float fuerVelY;

    public float rotacionYIni;

    public float desvioRealMin;
    public float desvioRealMax;

    public float restarAnguloIzq;
    public float sumarAnguloDer;

    private GameObject objetoArbitro;
    private ArbitroControl controlArbitro;

    /// <summary>
    /// Allowed turn either side of the starting value. Start turns it into the band
    /// desvioRealMin..desvioRealMax.
    /// </summary>
    private float desvioMaximo = 15f;

    private ControladorRebotes controladorRebotes;

    public float tiempoVida;

    public GameObject cartelMiss;

    private void Start()
    {
        // Stores 100 times the rotation quaternion's y component. Update clamps against that same
        // scaled value.
        rotacionYIni = gameObject.transform.rotation.y*100;

        desvioRealMin = rotacionYIni - desvioMaximo;
        desvioRealMax = rotacionYIni + desvioMaximo;

        objetoArbitro = GameObject.Find("ArbitroControl");
        controlArbitro = objetoArbitro.GetComponent<ArbitroControl>();

        controladorRebotes = gameObject.GetComponent<ControladorRebotes>();
    }

    private void Update()
    {
        foreach (var touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Began)
            {
                posTouchXIni = touch.position.x;
                posTouchYIni = touch.position.y;

                lanzamientoIniciado = false;
                // A new touch undoes the turn from an earlier drag and re-arms CalcularLogica to
                // record a fresh reference point.
                gameObject.transform.rotation = Quaternion.Euler(gameObject.transform.rotation.x, rotacionYIni, gameObject.transform.rotation.z);
            }

            // && binds tighter than ||, so this means Moved or Stationary while no force has been
            // applied. After the shot the same phases go to the curve branch below.
            if (touch.phase == TouchPhase.Moved && !fuerzaAplicada || touch.phase == TouchPhase.Stationary && !fuerzaAplicada)
            {
                posTouchX = touch.position.x;
                posTouchY = touch.position.y;

                TouchActivo();
            }
            else if (touch.phase == TouchPhase.Moved && fuerzaAplicada || touch.phase == TouchPhase.Stationary && fuerzaAplicada)
            {
                posTouchX = touch.position.x;
                posTouchY = touch.position.y;

                AplicarFuerzaEfecto();
            }
            else
            {
                // Reached only for Began, Ended or Canceled touches. The swipe counts only if it
                // ends more than a tenth of the screen height above its start. For example, on a
                // 1280-pixel screen a start at y = 200 needs an end above 328.
                if (posTouchYIni < touch.position.y - Screen.height/10f && touch.phase == TouchPhase.Ended)
                    TouchDesactivado();

                var fgravedadX = 0f;
                var fgravedadY = -23f;
                var fgravedadZ = 0f;

                rigidbody.AddRelativeForce(fgravedadX, fgravedadY, fgravedadZ);
            }
        }

        // Runs after the touch loop in the same frame, so a swipe finished above fires the shot at
        // once. fuerzaAplicada keeps it from firing twice.
        if (touchActivo == touchIniciado)
        {
            if (!fuerzaAplicada)
                CalcularLogica();
        }
        else if (touchActivo == touchFinalizado)
        {
            if (!fuerzaAplicada)
                AplicarFuerzaLogica();
        }

        if (fuerzaAplicada)
        {
            // tiempoVida counts seconds since the shot. The miss sign is named objetoInvocado so
            // the Find check keeps at most one copy on screen.
            tiempoVida += 1f*Time.deltaTime;

            if (tiempoVida > 0.75f)
            {
                if (!controladorRebotes.golMarcado)
                {
                    var objetoGolFallado = GameObject.Find("objetoInvocado");

                    if (!objetoGolFallado)
                    {
                        var instanciarObjeto = (GameObject) Instantiate(cartelMiss);
                        instanciarObjeto.gameObject.name = "objetoInvocado";

                        Destroy(instanciarObjeto, 1f);
                    }
                }
            }

            if (tiempoVida > 1.5f)
            {
                // A miss costs a ball unless none are left, and breaks both streak counters.
                if (!controladorRebotes.golMarcado)
                {
                    if (controlArbitro.balonesDisponibles > 0)
                        controlArbitro.balonesDisponibles -= 1;

                    controlArbitro.golesSeguidos = 0;
                    controlArbitro.golesSeguidosPuntuacion = 0;
                }

                // Checked after the charge, so missing with the last ball ends the game. The ball
                // is not destroyed in that case, so GameOver is reached again on later frames.
                if (controlArbitro.balonesDisponibles > 0)
                {
                    controlArbitro.numeroInvocacion = 1;
                    Destroy(gameObject);
                }
                else
                {
                    controlArbitro.GameOver();
                }
            }
        }

        // Keeps the scaled turn inside the allowed band, setting it 0.1 inside whichever bound was
        // crossed.
        if (gameObject.transform.rotation.y*100 < desvioRealMin)
            gameObject.transform.rotation = Quaternion.Euler(gameObject.transform.rotation.x, desvioRealMin + 0.1f,
                gameObject.transform.rotation.z);

        if (gameObject.transform.rotation.y*100 > desvioRealMax)
            gameObject.transform.rotation = Quaternion.Euler(gameObject.transform.rotation.x, desvioRealMax - 0.1f,
                gameObject.transform.rotation.z);

        if (transform.position.y > 3.515047f)
            transform.position = new Vector3(transform.position.x, 3.115047f, transform.position.z);
    }

    private void TouchActivo()
    {
        fuerzaAplicada = false;

        // Once the swipe is finished, further movement leaves it finished instead of dropping back
        // to started.
        if (touchActivo != touchFinalizado)
            touchActivo = touchIniciado;
    }

    private void TouchDesactivado()
    {
        touchActivo = touchFinalizado;
    }

    public void ReiniciarBalon()
    {
        touchActivo = touchSinIniciar;
        fuerzaAplicada = false;
        controlRebotes = false;
        lanzamientoIniciado = false;
        velocidadDerecha = false;
        velocidadIzquierda = false;
        velocidadArriba = false;
        velocidadAbajo = false;
    }

    void CalcularLogica()
    {
        // The first call of a swipe records the point the drag is measured from and clears the
        // curve timer and horizontal delta.
        if (!lanzamientoIniciado)
        {
            savePosTouchX = posTouchX;
            savePosTouchY = posTouchY;
            lanzamientoIniciado = true;
            renovarFuerzas = 0;
            fuerVelX = 0;
        }

        if (lanzamientoIniciado)
        {
            if (posTouchY > savePosTouchY)
            {
                velocidadArriba = true;
                velocidadAbajo = false;
            }
            else if (posTouchY < savePosTouchY)
            {
                velocidadArriba = false;
                velocidadAbajo = true;
            }
            else if (posTouchY == savePosTouchY)
            {
                velocidadArriba = false;
                velocidadAbajo = false;
            }

            // The turn offset is drag * width/100 * 15/100 * 0.8 / 6. For example, a 50-pixel drag
            // on a 720-wide screen gives 360 * 0.15 * 0.8 / 6 = 7.2.
            fuerVelX = posTouchX - savePosTouchX;

            //VELOCIDAD DERECHA E IZQUIERDA
            var velocidadXLocal = fuerVelX*Screen.width/100;
            var anguloDesvio = (velocidadXLocal*desvioMaximo)/100;
            anguloDesvio = anguloDesvio*0.8f;
            anguloDesvio = anguloDesvio/6;

            if (transform.rotation.y <= desvioRealMin)
                transform.rotation = Quaternion.Euler(transform.rotation.x, desvioRealMin,
                    transform.rotation.z);
            else if (transform.rotation.y >= desvioRealMax)
                transform.rotation = Quaternion.Euler(transform.rotation.x, desvioRealMax,
                    transform.rotation.z);

            gameObject.transform.rotation = Quaternion.Euler(gameObject.transform.rotation.x, rotacionYIni + anguloDesvio,
                gameObject.transform.rotation.z);
        }
    }

    void AplicarFuerzaLogica()
    {
        if (!fuerzaAplicada)
        {
            fuerzaEnX = 0;
            fuerzaEnY = 0;
            fuerzaEnZ = 0;

            // (height + y) / height runs from 1 to 2 up the screen, so after the 3.1 factor the
            // value lies between 3.1 and 6.2. posTouchY is the last Moved or Stationary position,
            // not the Ended one.
            fuerzaEnY = (Screen.height + posTouchY)/Screen.height;
            fuerzaEnY = fuerzaEnY*3.1f;

            var sumarFuerzaY = 0f;

            // Higher last positions also get a 1.8 boost plus a flat bonus. For example, with
            // height 1280 and y = 900: 1.703 * 3.1 * 1.8 ≈ 9.503, and 180 * 9.503 + 100 ≈ 1810.6
            // upward force.
            if (posTouchY > Screen.height/1.5)
            {
                fuerzaEnY = fuerzaEnY*1.8f;
                sumarFuerzaY += 100;
            }
            else if (posTouchY > Screen.height/2)
            {
                fuerzaEnY = fuerzaEnY*1.8f;
                sumarFuerzaY += 80;
            }
            else if (posTouchY > Screen.height/2.5)
            {
                fuerzaEnY = fuerzaEnY*1.8f;
                sumarFuerzaY += 50;
            }
            else if (posTouchY > Screen.height/3)
            {
                fuerzaEnY = fuerzaEnY*1.8f;
                sumarFuerzaY += 30;
            }

            // A swipe whose first tracked point was in the lower half adds 50 to the fixed forward
            // force of 12000.
            if (savePosTouchY < Screen.height/2)
            {
                fuerzaEnZ += 50;
            }

            var fuerEnX = 0f;
            var fuerEnY = 180f*fuerzaEnY + sumarFuerzaY;
            var fuerEnZ = 12000f + fuerzaEnZ;

            rigidbody.AddRelativeForce(fuerEnX, fuerEnY, fuerEnZ);

            fuerzaAplicada = true;
        }
    }

    void AplicarFuerzaEfecto()
    {
        // Curve direction is re-sampled from the drag only every 0.05 s, and the last sample keeps
        // being applied in between. fuerVelY stays 0 until the first sample.
        if (renovarFuerzas >= 0.05f)
        {
            fuerVelX = posTouchX - savePosTouchX;
            fuerVelY = posTouchY - savePosTouchY;

            renovarFuerzas = 0;
        }

        // efectoBalon only grows, so the curve force ramps up. Starting from 0.06 it would need
        // about 6.6 s to reach 10, after which no curve is added.
        if (efectoBalon < 10)
        {
            efectoBalon += 1.5f*Time.deltaTime;

            var fuEfX = fuerVelX*efectoBalon;
            var fuEfY = fuerVelY*efectoBalon;

            rigidbody.AddRelativeForce(fuEfX, fuEfY, 0f);
        }

        renovarFuerzas += 1f*Time.deltaTime;
    }
}

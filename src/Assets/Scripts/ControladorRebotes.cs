/*
 * Handles the ball's trigger contacts. Entering one of three named goal zones adds 10, 30 or 50
 * points times the current streak. Entering one of the named AI planes makes the goalkeeper dive
 * through Portero.LanzarPortero. Score, streak and ball counts live on the ArbitroControl found by
 * name at Start. This script sits on the same object as ControladorTouch, which reads golMarcado
 * to decide whether a shot missed.
 */
using UnityEngine;

public class ControladorRebotes : MonoBehaviour
{
    private ControladorTouch controladorTouch;

    public GameObject objetoArbitro;
    private ArbitroControl arbitroControl;


    public GameObject objetoPortero;
    private Portero controlPortero;

    /// <summary>
    /// Set by the first AI plane the ball enters, so the keeper dives only once per pass. Entering
    /// PlanoIAFinalColision clears it again.
    /// </summary>
    private bool balonColisionadoIA;

    /// <summary>
    /// Set by the first goal zone entered. Every scoring branch checks it, so a shot scores at most
    /// once. ControladorTouch treats the shot as missed while it is still false.
    /// </summary>
    public bool golMarcado;

    public GameObject puntuacion10;
    public GameObject puntuacion30;
    public GameObject puntuacion50;

    private void Start()
    {
        controladorTouch = gameObject.GetComponent<ControladorTouch>();

        // Objects are found by name, so the scene needs objects called ArbitroControl and Portero
        // carrying those components.
        objetoArbitro = GameObject.Find("ArbitroControl");
        arbitroControl = objetoArbitro.GetComponent<ArbitroControl>();

        objetoPortero = GameObject.Find("Portero");
        controlPortero = objetoPortero.GetComponent<Portero>();
    }

    private void Update()
    {
    }

    private void OnCollisionEnter(Collision collision)
    {
    }

    private void OnCollisionStay(Collision collisionInfo)
    {
    }

    /// <summary>
    /// Zones are matched by exact object name. The checks are separate ifs, but the two latches
    /// mean only the first goal zone and the first AI plane have any effect.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.name == "PorteriaGol10")
        {
            if (!golMarcado)
            {
                // Streak multiplier example: if golesSeguidos is 2 before this goal, 10 * (2 + 1)
                // = 30 points are added and the streak becomes 3.
                arbitroControl.puntuacionTotal += 10 *(arbitroControl.golesSeguidos + 1);
                arbitroControl.golesSeguidos += 1;
                arbitroControl.golesSeguidosPuntuacion += 1;

                // Every fifth goal in a row grants one extra ball and restarts only this counter,
                // while golesSeguidos keeps growing the multiplier.
                if (arbitroControl.golesSeguidosPuntuacion >= 5)
                {
                    arbitroControl.balonesDisponibles += 1;
                    arbitroControl.golesSeguidosPuntuacion = 0;
                }

                // The popup is spawned wherever the prefab places it and removed after one second.
                var invocacionPunto10 = (GameObject) Instantiate(puntuacion10);
                Destroy(invocacionPunto10, 1f);
                golMarcado = true;
            }
        }

        if (other.gameObject.name == "PorteriaGol30")
        {
            if (!golMarcado)
            {
                // Same scoring as the 10-point zone with a base of 30. For example, the third goal
                // of a streak adds 30 * 3 = 90.
                arbitroControl.puntuacionTotal += 30 * (arbitroControl.golesSeguidos + 1);
                arbitroControl.golesSeguidos += 1;
                arbitroControl.golesSeguidosPuntuacion += 1;

                if (arbitroControl.golesSeguidosPuntuacion >= 5)
                {
                    arbitroControl.balonesDisponibles += 1;
                    arbitroControl.golesSeguidosPuntuacion = 0;
                }

                var invocarPunto30 = (GameObject) Instantiate(puntuacion30);
                Destroy(invocarPunto30, 1f);
                golMarcado = true;
            }
        }

        if (other.gameObject.name == "PorteriaGol50")
        {
            if (!golMarcado)
            {
                arbitroControl.puntuacionTotal += 50 * (arbitroControl.golesSeguidos + 1);
                arbitroControl.golesSeguidos += 1;
                arbitroControl.golesSeguidosPuntuacion += 1;

                if (arbitroControl.golesSeguidosPuntuacion >= 5)
                {
                    arbitroControl.balonesDisponibles += 1;
                    arbitroControl.golesSeguidosPuntuacion = 0;
                }

                var invocarPunto50 = (GameObject) Instantiate(puntuacion50);
                Destroy(invocarPunto50, 1f);
                golMarcado = true;
            }
        }

        if (other.gameObject.name == "PlanoIA1")
        {
            if (!balonColisionadoIA)
            {
                // The arguments are direction, distance and height as LanzarPortero reads them.
                // Here direction 1 mirrors the keeper to negative X, distance 2 picks the farther
                // spot and height 1 the high dive.
                controlPortero.LanzarPortero(1, 2, 1);
                print("Activado Plano 1");
                balonColisionadoIA = true;
            }
        }

        if (other.gameObject.name == "PlanoIA1_1")
        {
            if (!balonColisionadoIA)
            {
                // Same side and distance as PlanoIA1, but height 0 chooses the low dive.
                controlPortero.LanzarPortero(1, 2, 0);
                print("Activado Plano 1_1");
                balonColisionadoIA = true;
            }
        }

        if (other.gameObject.name == "PlanoIA2")
        {
            if (!balonColisionadoIA)
            {
                controlPortero.LanzarPortero(1, 1, 1);
                print("Activado Plano 2");
                balonColisionadoIA = true;
            }
        }

        if (other.gameObject.name == "PlanoIA2_2")
        {
            if (!balonColisionadoIA)
            {
                controlPortero.LanzarPortero(1, 1, 0);
                print("Activado Plano 2_2");
                balonColisionadoIA = true;
            }
        }

        if (other.gameObject.name == "PlanoIA3")
        {
            if (!balonColisionadoIA)
            {
                // PlanoIA3 and PlanoIA4 pass identical arguments, as do PlanoIA3_3 and PlanoIA4_4.
                // Direction 0 keeps the keeper on positive X.
                controlPortero.LanzarPortero(0, 2, 1);
                print("Activado Plano 3");
                balonColisionadoIA = true;
            }
        }

        if (other.gameObject.name == "PlanoIA3_3")
        {
            if (!balonColisionadoIA)
            {
                controlPortero.LanzarPortero(0, 1, 0);
                print("Activado Plano 3_3");
                balonColisionadoIA = true;
            }
        }

        if (other.gameObject.name == "PlanoIA4")
        {
            if (!balonColisionadoIA)
            {
                controlPortero.LanzarPortero(0, 2, 1);
                print("Activado Plano 4");
                balonColisionadoIA = true;
            }
        }

        if (other.gameObject.name == "PlanoIA4_4")
        {
            if (!balonColisionadoIA)
            {
                controlPortero.LanzarPortero(0, 1, 0);
                print("Activado Plano 4_4");
                balonColisionadoIA = true;
            }
        }

        if (other.gameObject.name == "PlanoIAFinal")
        {
            if (!balonColisionadoIA)
            {
                // Distance 0 leaves the keeper at X = 0 and plays the frontal save whatever the
                // other two arguments are.
                controlPortero.LanzarPortero(0, 0, 0);
                print("Activado Plano Final");
                balonColisionadoIA = true;
            }
        }

        // Clearing the latch lets a later AI plane trigger another dive.
        if (other.gameObject.name == "PlanoIAFinalColision")
            balonColisionadoIA = false;
    }
}

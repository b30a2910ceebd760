// Stand-in for the game's ranking server (waterpolo.php), which is not part of this project. It
// listens on the port it is given for any host name, so that the game reaches it through
// http_proxy, keeps each idUnico's best score with its nick and answers the player's place.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

var puerto = args.Length > 0 ? args[0] : "8080";
var mejores = new Dictionary<string, (string nick, int puntuacion)>();
var servidor = new HttpListener();
servidor.Prefixes.Add("http://*:" + puerto + "/");
servidor.Start();
Console.WriteLine("ServidorRanking en el puerto " + puerto);

while (true)
{
    var contexto = servidor.GetContext();
    var consulta = contexto.Request.QueryString;
    var id = consulta["idUnico"] ?? "";
    int.TryParse(consulta["puntuacionJugador"], out var puntuacion);
    if (mejores.TryGetValue(id, out var anterior))
        puntuacion = Math.Max(puntuacion, anterior.puntuacion);
    mejores[id] = (consulta["nombreJugador"], puntuacion);
    var puesto = 1 + mejores.Values.Count(m => m.puntuacion > puntuacion);
    Console.WriteLine(contexto.Request.Url + " -> puesto " + puesto + " de " + mejores.Count);
    var respuesta = Encoding.UTF8.GetBytes(puesto.ToString());
    contexto.Response.OutputStream.Write(respuesta);
    contexto.Response.Close();
}

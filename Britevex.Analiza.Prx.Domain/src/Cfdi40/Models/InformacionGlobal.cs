/*
 * Copies the Periodicidad, Meses and Año values of a dynamically indexed node into typed
 * properties, parsing the year as an integer.
 */
namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models;

public class InformacionGlobal
{
    public string Periodicidad { get; set; }
    public string Meses { get; set; }
    public int Anio { get; set; }

    public InformacionGlobal(dynamic nodoInformacionGlobal)
    {
       Periodicidad = nodoInformacionGlobal["Periodicidad"].Value;
       Meses = nodoInformacionGlobal["Meses"].Value;
       // A non-numeric year makes TryParse fail and leaves result at 0, so Anio becomes 0 without
       // an exception.
       int.TryParse(nodoInformacionGlobal["Año"].Value, out int result);
       Anio = result;
    }
}

/*
 * Fills a Percepcion from a dynamic JSON node. The constructor copies three text attributes and
 * parses both amounts, then passes the same node to two helpers that build the optional
 * AccionesOTitulos object and HoraExtra list from namespaced child nodes. A null node leaves every
 * property at its default.
 */
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Globalization;

namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models.Nominas12;
public class Percepcion
{
    public string TipoPercepcion { get; private set; } = null!;
    public string Clave { get; private set; } = null!;
    public string Concepto { get; private set; } = null!;
    public decimal ImporteGravado { get; private set; }
    public decimal ImporteExento { get; private set; }
    public AccionesOTitulos? AccionesOTitulos { get; private set; } = null!;
    public List<HoraExtra>? HorasExtras { get; private set; } = null!;

    public Percepcion(dynamic nodoPercepcion)
    {
        if (nodoPercepcion == null)
            return;
        
        TipoPercepcion = nodoPercepcion?["TipoPercepcion"]?.Value;
        Clave = nodoPercepcion?["Clave"]?.Value;
        Concepto = nodoPercepcion?["Concepto"]?.Value;
        // Missing or unparseable text yields 0, and invariant culture with NumberStyles.Number
        // reads "1,234.50" as 1234.50.
        _ = decimal.TryParse(nodoPercepcion?["ImporteGravado"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture, out decimal importeGravado);
        ImporteGravado = importeGravado;
        _ = decimal.TryParse(nodoPercepcion?["ImporteExento"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture, out decimal importeExento);
        ImporteExento = importeExento;
        InitAccionesOTitulos(nodoPercepcion!);
        InitHorasExtras(nodoPercepcion!);
    }

    private void InitHorasExtras(dynamic nodoPercepcion)
    {
        dynamic nodosHorasExtra = nodoPercepcion?["nomina12:HorasExtra"];
        if (nodosHorasExtra == null)
            return;

        // The list is created only when the child exists, so its absence leaves HorasExtras null
        // rather than empty.
        HorasExtras = [];
        // Repeated children arrive as a JArray and give one HoraExtra each, while a lone child
        // becomes a one-item list.
        if (nodosHorasExtra is JArray arrayNodosHorasExtra)
        {
           foreach(dynamic? nodoHorasExtra in arrayNodosHorasExtra)
                HorasExtras.Add(new HoraExtra(nodoHorasExtra!));
        }
        else
        {
            HorasExtras.Add(new HoraExtra(nodosHorasExtra!));
        }
    }
   
    private void InitAccionesOTitulos(dynamic nodoPercepcion)
    {
        dynamic? nodoAccionesOTitulos = nodoPercepcion?["nomina12:AccionesOTitulos"];
        // An absent child leaves AccionesOTitulos null.
        if (nodoAccionesOTitulos == null)
            return;
        
        AccionesOTitulos = new AccionesOTitulos(nodoAccionesOTitulos);
    }
}

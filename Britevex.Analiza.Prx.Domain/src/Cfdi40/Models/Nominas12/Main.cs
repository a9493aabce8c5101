/*
 * Builds payroll disability records from a JSON node parsed into dynamic Newtonsoft tokens.
 * Incapacidades looks up the nomina12:Incapacidad child, which may be a single object or a JArray,
 * and wraps each entry in an Incapacidad that reads the days, type and amount.
 */
using System.Collections.Generic;
using System.Dynamic;
using Newtonsoft.Json.Linq;
using System.Globalization;

namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models.Nominas12;

public class Incapacidad
{ 
    public int DiasIncapacidad { get; private set; }
    public string TipoIncapacidad { get; private set; }
    public decimal? ImporteMonetario { get; private set; }
    public Incapacidad(dynamic nodoIncapacidad)
    {
        // Validar si es nulo
        if (nodoIncapacidad == null) return;
        
        // If the text does not parse as an integer, TryParse yields 0, so DiasIncapacidad becomes
        // 0 instead of throwing.
        int.TryParse(nodoIncapacidad["DiasIncapacidad"].Value, out int diasIncapacidadInt);            
        DiasIncapacidad = diasIncapacidadInt;
        
        #pragma warning disable CS8601 // Existe un posible argumento de referencia nulo.
        TipoIncapacidad = (string)nodoIncapacidad["TipoIncapacidad"].Value;
        #pragma warning restore CS8601 // Existe un posible argumento de referencia nulo.
            
        // Tomar el importe
        decimal.TryParse(nodoIncapacidad["ImporteMonetario"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture, out decimal importeMonetario);
        // A missing amount falls back to "0"; invariant culture makes "1234.50" read as 1234.50 on
        // any locale, and unparseable text also gives 0.
        ImporteMonetario = importeMonetario;
    }
}

public class Incapacidades
{
    /// <summary>
    /// Stays null when the node or its nomina12:Incapacidad child is absent.
    /// </summary>
    public List<Incapacidad> Items { get; private set;  }
    public Incapacidades(dynamic nodoIncapacidades)
    {
        // Validar si es nulo
        if (nodoIncapacidades == null) return;
        
        InitIncapacidad(nodoIncapacidades);
    }
    
    void InitIncapacidad(dynamic nodoIncapacidades)
    {
        var nodoIncapacidad = nodoIncapacidades["nomina12:Incapacidad"];
        
        // Validar si es nulo
        if (nodoIncapacidad == null) return;
        
        Items = [];
        
        // A repeated element arrives as a JArray and a single one as a lone object; either way
        // each ends up in Items.
        if (nodoIncapacidad is JArray incapacidades)
        {
            foreach (var obligacion in incapacidades)
                Items.Add(new Incapacidad(obligacion));
        }
        else
        {
            Items.Add(new Incapacidad(nodoIncapacidad));
        }
    }
}

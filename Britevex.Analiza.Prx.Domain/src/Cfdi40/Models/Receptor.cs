/*
 * Holds the recipient fields of a CFDI 4.0 invoice as strings, filled either through the setters
 * or by reading named entries from a node that is resolved at run time.
 */
namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models;

using System;

public class Receptor
{
    public String Rfc { get; set; }
    public String Nombre { get; set; }
    public String DomicilioFiscalReceptor { get; set; }
    public String ResidenciaFiscal { get; set; }
    public String NumRegIdTrib { get; set; }
    public String RegimenFiscalReceptor { get; set; }
    public String UsoCFDI { get; set; }

    /// <summary>
    /// Leaves every property null, whereas the node constructor turns absent values into empty
    /// strings.
    /// </summary>
    public Receptor() { }

    public Receptor(dynamic nodoContribuyente)
    {
        // When the indexer returns null, ?. skips Value and ?? substitutes an empty string, as it
        // does for a null Value; the node itself must not be null.
        this.Rfc = (string)nodoContribuyente["Rfc"]?.Value ?? String.Empty;
        this.Nombre = (string)nodoContribuyente["Nombre"]?.Value ?? String.Empty;
        this.DomicilioFiscalReceptor = (string)nodoContribuyente["DomicilioFiscalReceptor"]?.Value ?? String.Empty;
        this.ResidenciaFiscal = (string)nodoContribuyente["ResidenciaFiscal"]?.Value ?? String.Empty;
        this.NumRegIdTrib = (string)nodoContribuyente["NumRegIdTrib"]?.Value ?? String.Empty;
        this.RegimenFiscalReceptor = (string)nodoContribuyente["RegimenFiscalReceptor"]?.Value ?? String.Empty;
        this.UsoCFDI = (string)nodoContribuyente["UsoCFDI"]?.Value ?? String.Empty;
    }
}

/*
 * Fills stamp fields from a dynamic comprobante's "cfdi:Complemento" then
 * "tfd:TimbreFiscalDigital" node; if either node is null the constructor returns early, leaving
 * every property at its default.
 */
using System;

namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models;

public class TimbreFiscal
{
    public string? Version { get; set; }
    public string? TfdUuid { get; set; }
    public string? RfcProvCertif { get; set; }
    public DateTime FechaTimbrado { get; set; }
    public string? NoCertificadoSat { get; set; }

    public TimbreFiscal() { }

    public TimbreFiscal(dynamic comprobante)
    {
        var complemento = comprobante["cfdi:Complemento"];
        if (complemento == null)
            return;

        var timbre = complemento["tfd:TimbreFiscalDigital"];
        if (timbre == null)
            return;

        Version = timbre["Version"];
        TfdUuid = timbre["UUID"];
        RfcProvCertif = timbre["RfcProvCertif"];
        // Unlike the string fields, this one casts the node's Value, so that value must already be
        // a DateTime or the cast fails at runtime.
        FechaTimbrado = (DateTime)timbre["FechaTimbrado"].Value;
        NoCertificadoSat = timbre["NoCertificadoSAT"];
    }
}

/*
 * Builds CFDI 4.0 XML by string interpolation and packs such documents into an in-memory ZIP with
 * one UUID.xml entry per document. NewRfc and NewUuid give new values on each call.
 */
using System.IO.Compression;
using System.Text;

namespace Britevex.Analiza.Tests.Cloud;

/// <summary>Stamped CFDI 4.0 XML and ZIPs of them for the cloud tests; every test works on its own RFC.</summary>
public static class Cfdis
{
    public const string License = "LIC-PRUEBAS-01";

    /// <summary>
    /// T plus the first 11 hex digits of a new GUID, upper case, gives 12 characters, e.g.
    /// T3F2A9C0B1D4.
    /// </summary>
    public static string NewRfc() => "T" + Guid.NewGuid().ToString("N")[..11].ToUpperInvariant();

    public static string NewUuid() => Guid.NewGuid().ToString().ToUpperInvariant();

    /// <summary>
    /// SubTotal and Total both get the total with two decimals (58 gives 58.00), Fecha and
    /// FechaTimbrado both get the date to the second, and the type is always I; with timbrado false
    /// the Complemento is left out, so the uuid argument is not used.
    /// </summary>
    public static string Xml(string uuid, string rfcEmisor, string rfcReceptor, DateTime fecha, decimal total = 100m, bool timbrado = true) => $"""
        <?xml version="1.0" encoding="utf-8"?>
        <cfdi:Comprobante xmlns:cfdi="http://www.sat.gob.mx/cfd/4" xmlns:tfd="http://www.sat.gob.mx/TimbreFiscalDigital" Version="4.0" Fecha="{fecha:yyyy-MM-ddTHH:mm:ss}" SubTotal="{total:0.00}" Moneda="MXN" Total="{total:0.00}" TipoDeComprobante="I" MetodoPago="PUE" NoCertificado="30001000000500003416" Exportacion="01" LugarExpedicion="64000">
          <cfdi:Emisor Rfc="{rfcEmisor}" Nombre="EMISOR DE PRUEBA" RegimenFiscal="601" />
          <cfdi:Receptor Rfc="{rfcReceptor}" Nombre="RECEPTOR DE PRUEBA" DomicilioFiscalReceptor="64000" RegimenFiscalReceptor="601" UsoCFDI="G03" />
          {(timbrado ? $"""<cfdi:Complemento><tfd:TimbreFiscalDigital Version="1.1" UUID="{uuid}" FechaTimbrado="{fecha:yyyy-MM-ddTHH:mm:ss}" RfcProvCertif="SAT970701NN3" NoCertificadoSAT="00001000000505211329" SelloCFD="x" SelloSAT="y" /></cfdi:Complemento>""" : "")}
        </cfdi:Comprobante>
        """;

    public static byte[] Zip(IEnumerable<(string Uuid, string Xml)> cfdis)
    {
        var buffer = new MemoryStream();
        // leaveOpen keeps the MemoryStream usable after the archive is disposed, which must happen
        // before ToArray so the ZIP directory is written.
        using (var zip = new ZipArchive(buffer, ZipArchiveMode.Create, leaveOpen: true))
            foreach (var (uuid, xml) in cfdis)
            {
                // Each entry stream is disposed before the next CreateEntry, since Create mode
                // allows only one open entry at a time.
                using var entry = zip.CreateEntry(uuid + ".xml").Open();
                entry.Write(Encoding.UTF8.GetBytes(xml));
            }
        return buffer.ToArray();
    }
}

/*
 * Checks that JsonTransformer.XmlToJSON turns a stamped CFDI 4.0 XML and a 1.3 balanza XML into
 * JSON that the Comprobante and Balanza constructors can read. The XML path and the JSON models
 * must therefore agree on prefixed element names, attributes and repeated elements. Each test
 * converts a literal, builds the model from the resulting text and compares selected fields as
 * decimals, strings and DateTime values.
 */
using Britevex.Analiza.Prx.Domain.Anexo24.Balanza13.Models;
using Britevex.Analiza.Prx.Domain.Cfdi40.Models;
using Britevex.Analiza.Prx.Domain.Transformers;

namespace Britevex.Analiza.Tests.Prx;

public class JsonTransformerTests
{
    /// <summary>
    /// Stamped invoice with two conceptos, each holding one traslado, and a TimbreFiscalDigital
    /// that declares its own namespace inside the complemento. The amounts agree: importes 1000.00
    /// + 500.00 give SubTotal 1500.00, traslados 160.00 + 80.00 give 240.00, and 1500.00 + 240.00
    /// gives Total 1740.00.
    /// </summary>
    private const string CfdiTimbrado = """
        <?xml version="1.0" encoding="utf-8"?>
        <cfdi:Comprobante xmlns:cfdi="http://www.sat.gob.mx/cfd/4" xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance"
          xsi:schemaLocation="http://www.sat.gob.mx/cfd/4 http://www.sat.gob.mx/sitio_internet/cfd/4/cfdv40.xsd"
          Version="4.0" Serie="F" Folio="1024" Fecha="2024-06-10T11:45:00" FormaPago="03" NoCertificado="00001000000504465028"
          Certificado="MIIF" Sello="abc=" SubTotal="1500.00" Moneda="MXN" Total="1740.00" TipoDeComprobante="I"
          Exportacion="01" MetodoPago="PUE" LugarExpedicion="64000">
          <cfdi:Emisor Rfc="EKU9003173C9" Nombre="ESCUELA KEMPER URGATE" RegimenFiscal="601"/>
          <cfdi:Receptor Rfc="URE180429TM6" Nombre="UNIVERSIDAD ROBOTICA ESPAÑOLA" DomicilioFiscalReceptor="86991"
            RegimenFiscalReceptor="601" UsoCFDI="G03"/>
          <cfdi:Conceptos>
            <cfdi:Concepto ClaveProdServ="43232408" Cantidad="1" ClaveUnidad="E48" Descripcion="Licencia" ValorUnitario="1000.00" Importe="1000.00" ObjetoImp="02">
              <cfdi:Impuestos><cfdi:Traslados>
                <cfdi:Traslado Base="1000.00" Impuesto="002" TipoFactor="Tasa" TasaOCuota="0.160000" Importe="160.00"/>
              </cfdi:Traslados></cfdi:Impuestos>
            </cfdi:Concepto>
            <cfdi:Concepto ClaveProdServ="81112100" Cantidad="2" ClaveUnidad="E48" Descripcion="Soporte" ValorUnitario="250.00" Importe="500.00" ObjetoImp="02">
              <cfdi:Impuestos><cfdi:Traslados>
                <cfdi:Traslado Base="500.00" Impuesto="002" TipoFactor="Tasa" TasaOCuota="0.160000" Importe="80.00"/>
              </cfdi:Traslados></cfdi:Impuestos>
            </cfdi:Concepto>
          </cfdi:Conceptos>
          <cfdi:Impuestos TotalImpuestosTrasladados="240.00">
            <cfdi:Traslados><cfdi:Traslado Base="1500.00" Impuesto="002" TipoFactor="Tasa" TasaOCuota="0.160000" Importe="240.00"/></cfdi:Traslados>
          </cfdi:Impuestos>
          <cfdi:Complemento>
            <tfd:TimbreFiscalDigital xmlns:tfd="http://www.sat.gob.mx/TimbreFiscalDigital" Version="1.1"
              UUID="3C1E5B7A-9D2F-4C6E-8B1A-2F4D6E8A0C12" FechaTimbrado="2024-06-10T11:46:02" RfcProvCertif="SAT970701NN3"
              SelloCFD="abc=" NoCertificadoSAT="00001000000505142236" SelloSAT="def="/>
          </cfdi:Complemento>
        </cfdi:Comprobante>
        """;

    [Fact]
    public void XmlToJSON_StampedCfdi_IsReadByComprobante()
    {
        // Only JSON text passes from the transformer to the model, so the test fails here if the
        // transformer's output does not have the layout Comprobante parses.
        var cfdi = new Comprobante(JsonTransformer.XmlToJSON(CfdiTimbrado));

        Assert.Equal("3C1E5B7A-9D2F-4C6E-8B1A-2F4D6E8A0C12", cfdi.TimbreFiscal.TfdUuid);
        Assert.Equal(("1.1", "SAT970701NN3", new DateTime(2024, 6, 10, 11, 46, 2)),
            (cfdi.TimbreFiscal.Version, cfdi.TimbreFiscal.RfcProvCertif, cfdi.TimbreFiscal.FechaTimbrado));
        Assert.Equal((1500m, 1740m, new DateTime(2024, 6, 10, 11, 45, 0)), (cfdi.SubTotal, cfdi.Total, cfdi.Fecha));
        Assert.Equal(("EKU9003173C9", "URE180429TM6"), (cfdi.Emisor.Rfc, cfdi.Receptor.Rfc));
        // The two sibling cfdi:Concepto elements must come out as a list in document order for
        // both importes to appear.
        Assert.Equal(new[] { 1000m, 500m }, cfdi.Conceptos.Select(c => c.Importe));
        // The second concepto's Impuestos and Traslados each hold one element, so Single() also
        // checks that a lone child element is still read as a one-item list.
        Assert.Equal(80m, cfdi.Conceptos[1].Impuestos.Single().Traslados.Single().Importe);
        Assert.Equal(240m, cfdi.Impuestos.TotalImpuestosTrasladados);
    }

    [Fact]
    public void XmlToJSON_Balanza_IsReadByBalanza()
    {
        // Balanza with a single Ctas element and a lower-case noCertificado attribute.
        var balanza = new Balanza(JsonTransformer.XmlToJSON("""
            <?xml version="1.0" encoding="UTF-8"?>
            <BCE:Balanza xmlns:BCE="http://www.sat.gob.mx/esquemas/ContabilidadE/1_3/BalanzaComprobacion"
              Version="1.3" RFC="EKU9003173C9" Mes="05" Anio="2024" TipoEnvio="N" noCertificado="30001000000400002434">
              <BCE:Ctas NumCta="101" SaldoIni="100.00" Debe="50.00" Haber="20.00" SaldoFin="130.00"/>
            </BCE:Balanza>
            """));

        Assert.Equal(("EKU9003173C9", "05", "2024", "30001000000400002434"), (balanza.Rfc, balanza.Mes, balanza.Anio, balanza.NoCertificado));
        // SaldoFin 130.00 equals SaldoIni 100.00 + Debe 50.00 - Haber 20.00. Only the parsed value
        // is checked here, not that sum.
        Assert.Equal(("101", 130m), (balanza.Ctas.Single().NumCta, balanza.Ctas.Single().SaldoFin));
    }
}

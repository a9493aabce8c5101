/*
 * Builds Comprobante, Balanza and Catalogo directly from hand-written JSON in which prefixed
 * element names are keys and every attribute value is a string. The tests cover a full invoice, a
 * minimal unstamped one, the pago and nomina complements, a balanza, a catalogo, amounts read
 * under a culture with a decimal comma, and an empty date. Together they pin down how the models
 * treat absent parts: depending on the member, a missing part becomes null, an empty list, an
 * empty string, zero or a default date. They also show that a single object placed where an array
 * may appear is read as a one-item list.
 */
using System.Globalization;
using Britevex.Analiza.Prx.Domain.Anexo24.Balanza13.Models;
using Britevex.Analiza.Prx.Domain.Anexo24.Catalogo13.Models;
using Britevex.Analiza.Prx.Domain.Cfdi40.Models;

namespace Britevex.Analiza.Tests.Prx;

public class PrxModelsTests
{
    /// <summary>
    /// Shared by two tests. The first concepto has two traslados in an array and no
    /// ACuentaTerceros. The second has one traslado and one retencion as plain objects, plus
    /// ACuentaTerceros. The amounts agree: 200.00 + 100.00 = SubTotal 300.00, three traslados of
    /// 16.00 = 48.00, and 300.00 + 48.00 - 10.00 retained = Total 340.00. There is no Descuento
    /// key.
    /// </summary>
    private const string Factura = """
    {"cfdi:Comprobante": {"Version": "4.0", "Serie": "A", "Folio": "15", "Fecha": "2024-03-01T10:20:30",
      "NoCertificado": "00001000000500000001", "SubTotal": "300.00", "Moneda": "MXN", "Total": "340.00",
      "TipoDeComprobante": "I", "Exportacion": "01", "MetodoPago": "PUE", "LugarExpedicion": "06600",
      "cfdi:Emisor": {"Rfc": "AAA010101AAA", "Nombre": "EMISORA", "RegimenFiscal": "601"},
      "cfdi:Receptor": {"Rfc": "BBB010101BBB", "Nombre": "RECEPTORA", "DomicilioFiscalReceptor": "01000",
        "RegimenFiscalReceptor": "601", "UsoCFDI": "G03"},
      "cfdi:Conceptos": {"cfdi:Concepto": [
        {"ClaveProdServ": "01010101", "Cantidad": "2", "ClaveUnidad": "H87", "Descripcion": "Uno",
         "ValorUnitario": "100.00", "Importe": "200.00", "ObjetoImp": "02",
         "cfdi:Impuestos": {"cfdi:Traslados": {"cfdi:Traslado": [
           {"Base": "100.00", "Impuesto": "002", "TipoFactor": "Tasa", "TasaOCuota": "0.160000", "Importe": "16.00"},
           {"Base": "100.00", "Impuesto": "002", "TipoFactor": "Tasa", "TasaOCuota": "0.160000", "Importe": "16.00"}]}}},
        {"ClaveProdServ": "80101500", "Cantidad": "1", "ClaveUnidad": "E48", "Descripcion": "Dos",
         "ValorUnitario": "100.00", "Importe": "100.00", "ObjetoImp": "02",
         "cfdi:Impuestos": {"cfdi:Traslados": {"cfdi:Traslado": {"Base": "100.00", "Impuesto": "002", "TipoFactor": "Tasa", "TasaOCuota": "0.160000", "Importe": "16.00"}},
                            "cfdi:Retenciones": {"cfdi:Retencion": {"Base": "100.00", "Impuesto": "001", "TipoFactor": "Tasa", "TasaOCuota": "0.100000", "Importe": "10.00"}}},
         "cfdi:ACuentaTerceros": {"RfcACuentaTerceros": "CCC010101CCC", "NombreACuentaTerceros": "TERCERO",
           "RegimenFiscalACuentaTerceros": "601", "DomicilioFiscalACuentaTerceros": "02000"}}]},
      "cfdi:Impuestos": {"TotalImpuestosRetenidos": "10.00", "TotalImpuestosTrasladados": "48.00",
        "cfdi:Retenciones": {"cfdi:Retencion": {"Impuesto": "001", "Importe": "10.00"}},
        "cfdi:Traslados": {"cfdi:Traslado": {"Base": "300.00", "Impuesto": "002", "TipoFactor": "Tasa", "TasaOCuota": "0.160000", "Importe": "48.00"}}},
      "cfdi:Complemento": {"tfd:TimbreFiscalDigital": {"Version": "1.1", "UUID": "6F1A2B3C-0000-4000-8000-000000000001",
        "FechaTimbrado": "2024-03-01T10:21:00", "RfcProvCertif": "PAC010101AAA", "NoCertificadoSAT": "00001000000500000002"}}}}
    """;

    [Fact]
    public void Comprobante_ReadsHeaderPartiesConceptosTaxesAndTimbre()
    {
        var cfdi = new Comprobante(Factura);

        Assert.Equal(("4.0", "A", "15", new DateTime(2024, 3, 1, 10, 20, 30)), (cfdi.Version, cfdi.Serie, cfdi.Folio, cfdi.Fecha));
        // Descuento is absent from the JSON and is read as 0. MetodoDePago is filled from the JSON
        // key MetodoPago.
        Assert.Equal((300m, 0m, 340m, "PUE"), (cfdi.SubTotal, cfdi.Descuento, cfdi.Total, cfdi.MetodoDePago));
        Assert.Equal(("AAA010101AAA", "601"), (cfdi.Emisor.Rfc, cfdi.Emisor.RegimenFiscal));
        // NumRegIdTrib is missing from the receptor and is read as an empty string, not null.
        Assert.Equal(("BBB010101BBB", "G03", ""), (cfdi.Receptor.Rfc, cfdi.Receptor.UsoCFDI, cfdi.Receptor.NumRegIdTrib));

        Assert.Equal(2, cfdi.Conceptos.Count);
        Assert.Equal((2m, 200m), (cfdi.Conceptos[0].Cantidad, cfdi.Conceptos[0].Importe));
        // The two identical traslados both survive, so duplicates are neither merged nor dropped.
        Assert.Equal(2, cfdi.Conceptos[0].Impuestos.Single().Traslados.Count);
        // A concepto without the ACuentaTerceros key gets null.
        Assert.Null(cfdi.Conceptos[0].ACuentaTerceros);
        var impuestosDos = cfdi.Conceptos[1].Impuestos.Single();
        // TasaOCuota and Importe are nullable, hence .Value. The string 0.160000 equals 0.16m
        // because decimal equality ignores trailing zeros.
        Assert.Equal((0.16m, 16m), (impuestosDos.Traslados.Single().TasaOCuota.Value, impuestosDos.Traslados.Single().Importe.Value));
        Assert.Equal(("001", 10m), (impuestosDos.Retenciones.Single().Impuesto, impuestosDos.Retenciones.Single().Importe));
        Assert.Equal(("CCC010101CCC", "02000"), (cfdi.Conceptos[1].ACuentaTerceros.RfcACuentaTerceros, cfdi.Conceptos[1].ACuentaTerceros.DomilioFiscalACuentaTerceros));

        // Both header totals are nullable and present here: 10 retained and 48 transferred.
        Assert.Equal((10m, 48m), (cfdi.Impuestos.TotalImpuestosRetenidos.Value, cfdi.Impuestos.TotalImpuestosTrasladados.Value));
        Assert.Equal(10m, cfdi.Impuestos.Retenciones.Single().Importe);
        Assert.Equal(300m, cfdi.Impuestos.Traslados.Single().Base);

        Assert.Equal(("1.1", "6F1A2B3C-0000-4000-8000-000000000001", "PAC010101AAA", "00001000000500000002"),
            (cfdi.TimbreFiscal.Version, cfdi.TimbreFiscal.TfdUuid, cfdi.TimbreFiscal.RfcProvCertif, cfdi.TimbreFiscal.NoCertificadoSat));
        Assert.Equal(new DateTime(2024, 3, 1, 10, 21, 0), cfdi.TimbreFiscal.FechaTimbrado);
        // When the complemento holds only the timbre, Pagos and Nomina stay null, whereas a
        // missing Conceptos becomes an empty list. A check for absence has to match each member's
        // rule.
        Assert.Null(cfdi.Pagos);
        Assert.Null(cfdi.Nomina);
    }

    [Fact]
    public void Comprobante_WithoutComplementoOrConceptos_IsUnstamped()
    {
        // Smallest input: no Serie, Receptor, Conceptos or Complemento.
        var cfdi = new Comprobante("""
            {"cfdi:Comprobante": {"Version": "4.0", "Fecha": "2024-03-01T10:20:30", "NoCertificado": "1",
              "SubTotal": "1", "Total": "1", "cfdi:Emisor": {"Rfc": "AAA010101AAA"}}}
            """);

        // A missing complemento still yields a TimbreFiscal object whose TfdUuid is null, so an
        // unstamped document is recognised by the UUID, not by TimbreFiscal being null.
        Assert.Null(cfdi.TimbreFiscal.TfdUuid);
        // Each absent part is handled its own way: Conceptos becomes an empty list, Receptor null
        // and Serie an empty string.
        Assert.Empty(cfdi.Conceptos);
        Assert.Null(cfdi.Receptor);
        Assert.Equal(string.Empty, cfdi.Serie);
    }

    [Fact]
    public void Comprobante_ReadsPagoComplement()
    {
        // One pago20:Pago given as an object. It has two DoctoRelacionado in an array, the first
        // with ImpuestosDR and the second without, and a TrasladoP but no RetencionesP.
        var cfdi = new Comprobante("""
            {"cfdi:Comprobante": {"Version": "4.0", "Fecha": "2024-04-02T09:00:00", "NoCertificado": "1", "SubTotal": "0",
              "Total": "0", "TipoDeComprobante": "P",
              "cfdi:Complemento": {"pago20:Pagos": {"Version": "2.0",
                "pago20:Totales": {"TotalTrasladosBaseIVA16": "1000.00", "TotalTrasladosImpuestoIVA16": "160.00", "MontoTotalPagos": "1160.00"},
                "pago20:Pago": {"FechaPago": "2024-04-01T12:00:00", "FormaDePagoP": "03", "MonedaP": "MXN", "TipoCambioP": "1", "Monto": "1160.00",
                  "pago20:DoctoRelacionado": [
                    {"IdDocumento": "6F1A2B3C-0000-4000-8000-000000000001", "MonedaDR": "MXN", "NumParcialidad": "1",
                     "ImpSaldoAnt": "1160.00", "ImpPagado": "580.00", "ImpSaldoInsoluto": "580.00", "ObjetoImpDR": "02",
                     "pago20:ImpuestosDR": {"pago20:TrasladosDR": {"pago20:TrasladoDR":
                       {"BaseDR": "500.00", "ImpuestoDR": "002", "TipoFactorDR": "Tasa", "TasaOCuotaDR": "0.160000", "ImporteDR": "80.00"}}}},
                    {"IdDocumento": "6F1A2B3C-0000-4000-8000-000000000002", "MonedaDR": "MXN", "NumParcialidad": "2",
                     "ImpSaldoAnt": "580.00", "ImpPagado": "580.00", "ImpSaldoInsoluto": "0", "ObjetoImpDR": "01"}],
                  "pago20:ImpuestosP": {"pago20:TrasladosP": {"pago20:TrasladoP":
                    {"BaseP": "1000.00", "ImpuestoP": "002", "TipoFactorP": "Tasa", "TasaOCuotaP": "0.160000", "ImporteP": "160.00"}}}}}}}}
            """);

        // Pagos is a list even though the complemento holds one pago20:Pagos, and Assert.Single
        // returns that element.
        var pagos = Assert.Single(cfdi.Pagos);
        Assert.Equal(("2.0", 1160m, 160m), (pagos.Version, pagos.Totales.MontoTotalPagos.Value, pagos.Totales.TotalTrasladosImpuestoIVA16.Value));
        var pago = Assert.Single(pagos.Items);
        Assert.Equal((new DateTime(2024, 4, 1, 12, 0, 0), "03", 1160m), (pago.FechaPago, pago.FormaDePagoP, pago.Monto));
        // NumParcialidad is parsed to int from the strings "1" and "2".
        Assert.Equal(new[] { 1, 2 }, pago.DoctoRelacionados.Select(d => d.NumParcialidad));
        // ImpSaldoAnt 1160.00 - ImpPagado 580.00 leaves ImpSaldoInsoluto 580.00, which is the
        // second document's ImpSaldoAnt.
        Assert.Equal((580m, 580m), (pago.DoctoRelacionados[0].ImpPagado, pago.DoctoRelacionados[0].ImpSaldoInsoluto));
        Assert.Equal(80m, pago.DoctoRelacionados[0].TrasladosDR.Single().ImporteDR);
        // A document without ImpuestosDR gets a null TrasladosDR.
        Assert.Null(pago.DoctoRelacionados[1].TrasladosDR);
        Assert.Equal((1000m, 160m), (pago.TrasladosP.Single().BaseP, pago.TrasladosP.Single().ImporteP.Value));
        // A pago without RetencionesP gets an empty list instead, so these two collections treat
        // absence differently.
        Assert.Empty(pago.RetencionesP);
    }

    [Fact]
    public void Comprobante_ReadsNominaComplement()
    {
        // Two percepciones in an array, one deduccion given as an object and no OtrosPagos.
        // SubTotal 10000.00 - Descuento 1500.00 gives Total 8500.00.
        var cfdi = new Comprobante("""
            {"cfdi:Comprobante": {"Version": "4.0", "Fecha": "2024-05-15T18:00:00", "NoCertificado": "1", "SubTotal": "10000.00",
              "Descuento": "1500.00", "Total": "8500.00", "TipoDeComprobante": "N",
              "cfdi:Complemento": {"nomina12:Nomina": {"Version": "1.2", "TipoNomina": "O", "FechaPago": "2024-05-15",
                "FechaInicialPago": "2024-05-01", "FechaFinalPago": "2024-05-15", "NumDiasPagados": "15",
                "TotalPercepciones": "10000.00", "TotalDeducciones": "1500.00",
                "nomina12:Emisor": {"RegistroPatronal": "Y0000000000"},
                "nomina12:Receptor": {"Curp": "XEXX010101HNEXXXA4", "TipoContrato": "01", "TipoRegimen": "02", "NumEmpleado": "7",
                  "PeriodicidadPago": "04", "ClaveEntFed": "CMX", "SalarioDiarioIntegrado": "700.50", "Antigüedad": "P52W"},
                "nomina12:Percepciones": {"TotalSueldos": "10000.00", "TotalGravado": "9000.00", "TotalExento": "1000.00",
                  "nomina12:Percepcion": [
                    {"TipoPercepcion": "001", "Clave": "P001", "Concepto": "Sueldo", "ImporteGravado": "9000.00", "ImporteExento": "0"},
                    {"TipoPercepcion": "019", "Clave": "P019", "Concepto": "Horas extra", "ImporteGravado": "0", "ImporteExento": "1000.00"}]},
                "nomina12:Deducciones": {"TotalImpuestosRetenidos": "1500.00",
                  "nomina12:Deduccion": {"TipoDeduccion": "002", "Clave": "D002", "Concepto": "ISR", "Importe": "1500.00"}}}}}}
            """);

        Assert.Equal((8500m, 1500m), (cfdi.Total, cfdi.Descuento));
        var nomina = Assert.Single(cfdi.Nomina);
        // FechaPago comes from a date with no time part, and NumDiasPagados is read as a decimal.
        Assert.Equal(("1.2", "O", new DateTime(2024, 5, 15), 15m), (nomina.Version, nomina.TipoNomina, nomina.FechaPago, nomina.NumDiasPagados));
        // TotalOtrosPagos is absent from the JSON and is read as 0 through a nullable value, while
        // the OtrosPagos section itself stays null.
        Assert.Equal((10000m, 1500m, 0m), (nomina.TotalPercepciones.Value, nomina.TotalDeducciones.Value, nomina.TotalOtrosPagos.Value));
        Assert.Equal("Y0000000000", nomina.Emisor.RegistroPatronal);
        // The property Antiguedad is filled from the JSON key Antigüedad, which has a diaeresis.
        Assert.Equal(("XEXX010101HNEXXXA4", "P52W", 700.50m), (nomina.Receptor.Curp, nomina.Receptor.Antiguedad, nomina.Receptor.SalarioDiarioIntegrado.Value));
        Assert.Equal(new[] { 9000m, 0m }, nomina.Percepciones.Items.Select(p => p.ImporteGravado));
        Assert.Equal(1000m, nomina.Percepciones.TotalExento);
        Assert.Equal(("ISR", 1500m), (nomina.Deducciones.Items.Single().Concepto, nomina.Deducciones.Items.Single().Importe));
        Assert.Null(nomina.OtrosPagos);
    }

    [Fact]
    public void Balanza_ReadsHeaderAndCuentas()
    {
        // Two cuentas. The second ends negative: 0 + 0 - 50.00 gives SaldoFin -50.00.
        var balanza = new Balanza("""
            {"BCE:Balanza": {"Version": "1.3", "RFC": "AAA010101AAA", "Mes": "02", "Anio": "2024", "TipoEnvio": "N",
              "noCertificado": "30001000000400002434",
              "BCE:Ctas": [{"NumCta": "101", "SaldoIni": "1000.00", "Debe": "500.00", "Haber": "200.00", "SaldoFin": "1300.00"},
                           {"NumCta": "201", "SaldoIni": "0", "Debe": "0", "Haber": "50.00", "SaldoFin": "-50.00"}]}}
            """);

        Assert.Equal(("1.3", "AAA010101AAA", "02", "2024", "N"), (balanza.Version, balanza.Rfc, balanza.Mes, balanza.Anio, balanza.TipoEnvio));
        // FechaModBal is absent and stays null.
        Assert.Null(balanza.FechaModBal);
        Assert.Equal("30001000000400002434", balanza.NoCertificado);
        Assert.Equal(new[] { "101", "201" }, balanza.Ctas.Select(c => c.NumCta));
        Assert.Equal((500m, 1300m), (balanza.Ctas[0].Debe, balanza.Ctas[0].SaldoFin));
        Assert.Equal(-50m, balanza.Ctas[1].SaldoFin);
    }

    [Fact]
    public void Amounts_AreReadWithTheDot_UnderACultureWithADecimalComma()
    {
        // The current culture is saved and restored in finally, so the change does not outlive
        // this test even when an assertion fails.
        var cultura = CultureInfo.CurrentCulture;
        // es-ES uses a comma as its decimal separator. The assertions below pass only if amounts
        // such as "1000.50" are not parsed with the current culture.
        CultureInfo.CurrentCulture = new CultureInfo("es-ES");
        try
        {
            var cfdi = new Comprobante(Factura);
            Assert.Equal((300m, 340m, 16m), (cfdi.SubTotal, cfdi.Total, cfdi.Conceptos[1].Impuestos.Single().Traslados.Single().Importe.Value));
            // Here Ctas is a single object and there is no noCertificado.
            var balanza = new Balanza("""
                {"BCE:Balanza": {"Version": "1.3", "RFC": "AAA010101AAA", "Mes": "02", "Anio": "2024", "TipoEnvio": "N",
                  "BCE:Ctas": {"NumCta": "101", "SaldoIni": "1000.50", "Debe": "0", "Haber": "0", "SaldoFin": "1000.50"}}}
                """);
            Assert.Equal(1000.50m, balanza.Ctas.Single().SaldoIni);
        }
        finally
        {
            CultureInfo.CurrentCulture = cultura;
        }
    }

    [Fact]
    public void Nomina_WithAnEmptyPaymentDate_IsStillRead()
    {
        // FechaPago is an empty string, while the other dates are filled in.
        var cfdi = new Comprobante("""
            {"cfdi:Comprobante": {"Version": "4.0", "Fecha": "2024-05-15T18:00:00", "NoCertificado": "1", "SubTotal": "0", "Total": "0",
              "TipoDeComprobante": "N", "cfdi:Complemento": {"nomina12:Nomina": {"Version": "1.2", "TipoNomina": "O", "FechaPago": "",
                "FechaInicialPago": "2024-05-01", "FechaFinalPago": "2024-05-15", "NumDiasPagados": "15"}}}}
            """);

        var nomina = Assert.Single(cfdi.Nomina);
        // The empty date is read as default(DateTime) without throwing, and the next date is still
        // parsed.
        Assert.Equal((default(DateTime), new DateTime(2024, 5, 1)), (nomina.FechaPago, nomina.FechaInicialPago));
    }

    [Fact]
    public void Catalogo_ReadsHeaderAndSingleCuenta()
    {
        // Catalogo with one Ctas object, no noCertificado and no SubCtaDe.
        var catalogo = new Catalogo("""
            {"catalogocuentas:Catalogo": {"Version": "1.3", "RFC": "AAA010101AAA", "Mes": "01", "Anio": "2024",
              "catalogocuentas:Ctas": {"CodAgrup": "101.01", "NumCta": "101", "Desc": "Caja", "Nivel": "1", "Natur": "D"}}}
            """);

        // The missing noCertificado is read as an empty string.
        Assert.Equal(("1.3", "AAA010101AAA", "01", "2024", ""), (catalogo.Version, catalogo.Rfc, catalogo.Mes, catalogo.Anio, catalogo.NoCertificado));
        var cta = Assert.Single(catalogo.Ctas);
        // The missing SubCtaDe is read as null, unlike the missing header certificate, which is
        // read as empty. Nivel stays a string.
        Assert.Equal(("101.01", "101", "Caja", null, "1", "D"), (cta.CodAgrup, cta.NumCta, cta.Desc, cta.SubCtaDe, cta.Nivel, cta.Natur));
    }
}

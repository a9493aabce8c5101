/*
 * Builds a CFDI 4.0 invoice model from JSON whose property names keep the XML prefixes, such as
 * "cfdi:Comprobante". The string constructor parses the text and takes the "cfdi:Comprobante"
 * node. The dynamic constructor accepts that node already extracted. Both call InitComprobante,
 * which copies the scalar attributes and then fills each child section through its own Init
 * method. Each collection node may arrive as one object or as a JArray, and both shapes become a
 * list.
 */
using Britevex.Analiza.Prx.Domain.Cfdi40.Models.Nominas12;
using Britevex.Analiza.Prx.Domain.Cfdi40.Models.Pagos20;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models
{
    /// <summary>
    /// Set only from the JSON node, because every setter is private; no method changes the model
    /// after construction.
    /// </summary>
    public class Comprobante
    {
        public string Version { get; private set; }
        public string Serie { get; private set; }
        public string Folio { get; private set; }
        public DateTime Fecha { get; private set; }
        public string FormaPago { get; private set; }
        public string NoCertificado { get; private set; }
        public string CondicionesDePago { get; private set; }
        public decimal SubTotal { get; private set; }
        public decimal Descuento { get; private set; }
        public string Moneda { get; private set; }
        public decimal TipoCambio { get; private set; }
        public decimal Total { get; private set; }
        public string TipoDeComprobante { get; private set; }
        public string Exportacion { get; private set; }
        public string MetodoDePago { get; private set; }
        public string LugarExpedicion { get; private set; }
        public string Confirmacion { get; private set; }
        public Receptor Receptor { get; private set; }
        public Emisor Emisor { get; private set; }
        public TimbreFiscal TimbreFiscal { get; private set; }
        public InformacionGlobal InformacionGlobal { get; private set; }
        public List<Concepto> Conceptos { get; private set; }
        public List<CfdiRelacionados> CfdiRelacionados { get; private set; }
        public Impuestos Impuestos { get; private set; }
        public List<Pagos> Pagos { get; private set; }
        public List<Nomina> Nomina { get; private set; }

        public Comprobante(string jsonXml)
        {
            // JObject.Parse by default turns ISO date strings into DateTime values, which the
            // Fecha assignment depends on.
            dynamic jsonXmlParsed = JObject.Parse(jsonXml);
            dynamic comprobante = jsonXmlParsed["cfdi:Comprobante"];
            InitComprobante(comprobante);
        }

        private void InitComprobante(dynamic comprobante)
        {
            // Version, Fecha and NoCertificado read .Value directly, so a missing attribute makes
            // the dynamic call throw instead of defaulting.
            Version = comprobante["Version"].Value;
            Serie = comprobante["Serie"] ?? string.Empty;
            Folio = comprobante["Folio"] ?? string.Empty;
            // Works only if the token's Value is already a DateTime; a value left as a plain
            // string cannot be assigned to the DateTime property here.
            Fecha = comprobante["Fecha"].Value;
            FormaPago = comprobante["FormaPago"] ?? string.Empty;
            NoCertificado = comprobante["NoCertificado"].Value;
            CondicionesDePago = comprobante["CondicionesDePago"] ?? string.Empty;
            SubTotal = IsDecimal(comprobante["SubTotal"]);
            Descuento = IsDecimal(comprobante["Descuento"]);
            // Unlike the attributes that fall back to string.Empty, Moneda, Exportacion,
            // LugarExpedicion and Confirmacion stay null when absent.
            Moneda = comprobante["Moneda"];
            TipoCambio = IsDecimal(comprobante["TipoCambio"]);
            Total = IsDecimal(comprobante["Total"]);
            TipoDeComprobante = comprobante["TipoDeComprobante"] ?? string.Empty;
            Exportacion = comprobante["Exportacion"];
            // The JSON key is "MetodoPago" while the property is named MetodoDePago.
            MetodoDePago = comprobante["MetodoPago"] ?? string.Empty;
            LugarExpedicion = comprobante["LugarExpedicion"];
            Confirmacion = comprobante["Confirmacion"];
            InitReceptor(comprobante);
            InitEmisor(comprobante);
            // Always constructed, even when no stamp exists, and it receives the whole Comprobante
            // node rather than a child node.
            TimbreFiscal = new TimbreFiscal(comprobante);
            InitConceptos(comprobante);
            InitImpuestos(comprobante);
            InitInformacionGlobal(comprobante);
            InitCfdiRelacionados(comprobante);
            InitPagos(comprobante);
            InitNomina(comprobante);
        }

        private void InitNomina(dynamic comprobante)
        {
            // InitPagos reads "cfdi:Complemento" again on its own, so payroll and payment
            // complements are found independently of each other.
            dynamic complemento = comprobante["cfdi:Complemento"];
            if (complemento == null) return;

            dynamic nomina = complemento["nomina12:Nomina"];
            if (nomina == null) return;

            // Nomina stays null when there is no complement or no payroll node, so callers must
            // null-check it; it never holds an empty list.
            Nomina = new List<Nomina>();
            if (nomina is JArray)
            {

                foreach (dynamic nom in nomina)
                {
                    Nomina.Add(new Nomina(nom));
                }
            }
            else
            {
                Nomina.Add(new Nomina(nomina));
            }
        }

        private void InitCfdiRelacionados(dynamic comprobante)
        {
            dynamic cfdiRelacionados = comprobante["cfdi:CfdiRelacionados"];
            if (cfdiRelacionados == null) return;
            // The list is created only after the node is found, so CfdiRelacionados is null, not
            // empty, when the invoice has no related documents.
            CfdiRelacionados = new List<CfdiRelacionados>();

            switch (cfdiRelacionados)
            {
                // A JArray means the related-documents element repeated; any other token is
                // treated as a single group.
                case JArray array:
                    {
                        foreach (var child in array)
                        {
                            CfdiRelacionados.Add(new CfdiRelacionados(child));
                        }
                        break;
                    }
                default:
                    CfdiRelacionados.Add(new CfdiRelacionados(cfdiRelacionados));
                    break;
            }
        }

        private void InitPagos(dynamic comprobante)
        {
            dynamic complemento = comprobante["cfdi:Complemento"];
            if (complemento == null) return;

            dynamic pagos = complemento["pago20:Pagos"];
            if (pagos == null) return;

            // As with Nomina, Pagos remains null when the payment complement is absent.
            Pagos = new();
            if (pagos is JArray)
            {
                foreach (dynamic pag in pagos)
                {
                    Pagos.Add(new Pagos(pag));
                }
            }
            else
            {
                Pagos.Add(new Pagos(pagos));
            }
        }

        private void InitInformacionGlobal(dynamic comprobante)
        {
            dynamic informacionGlobal = comprobante["cfdi:InformacionGlobal"];
            if (informacionGlobal == null) return;

            InformacionGlobal = new InformacionGlobal(informacionGlobal);
        }

        private void InitImpuestos(dynamic comprobante)
        {
            dynamic impuestos = comprobante["cfdi:Impuestos"];
            if (impuestos == null) return;
            Impuestos = new Impuestos(impuestos);
        }

        private void InitConceptos(dynamic comprobante)
        {
            // The list is created before the null check, so Conceptos is never null; it is empty
            // when "cfdi:Conceptos" or "cfdi:Concepto" is missing.
            Conceptos = new List<Concepto>();
            dynamic conceptos = comprobante["cfdi:Conceptos"];
            if (conceptos == null) return;

            dynamic concepto = conceptos["cfdi:Concepto"];
            if (concepto != null)
            {
                if (concepto is JArray)
                {
                    foreach (dynamic conc in concepto)
                    {
                        Conceptos.Add(new Concepto(conc));
                    }
                }
                else
                {
                    Conceptos.Add(new Concepto(concepto));
                }
            }
        }

        private void InitEmisor(dynamic comprobante)
        {
            // Emisor and Receptor stay null when their nodes are absent rather than being created
            // empty.
            dynamic emisor = comprobante["cfdi:Emisor"];
            if (emisor != null)
            {
                Emisor = new Emisor(emisor);
            }
        }

        private void InitReceptor(dynamic comprobante)
        {
            dynamic receptor = comprobante["cfdi:Receptor"];
            if (receptor != null)
            {
                Receptor = new Receptor(receptor);
            }
        }

        /// <summary>
        /// An absent token yields 0, so a missing Descuento or TipoCambio reads as zero. Otherwise
        /// the text is parsed with the invariant culture, so "1160.50" gives 1160.50m whatever the
        /// machine's locale, and a malformed number throws FormatException.
        /// </summary>
        private decimal IsDecimal(dynamic value) => value != null ? decimal.Parse(value.Value, CultureInfo.InvariantCulture) : 0;

        /// <summary>
        /// Takes the "cfdi:Comprobante" token itself, not the document root, and skips parsing.
        /// </summary>
        public Comprobante(dynamic comprobante)
        {
            InitComprobante(comprobante);
        }
    }
}

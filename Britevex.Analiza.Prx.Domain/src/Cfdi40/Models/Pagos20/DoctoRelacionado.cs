/*
 * Builds a read-only model of one related-document entry of a pago20 payment from a dynamic
 * Newtonsoft JSON node. The constructor reads the scalar attributes, parsing amounts with the
 * invariant culture. It then hands the optional "pago20:ImpuestosDR" node to the two list builders
 * for transfer and withholding taxes. Each builder accepts either a single child node or a JArray
 * of them.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Globalization;

namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models.Pagos20
{
    public class DoctoRelacionado
    {
        public string IdDocumento { get; private set; }
        public string Serie { get; private set; }
        public string Folio { get; private set; }
        public string MonedaDR { get; private set; }
        public decimal? EquivalenciaDR { get; private set; }
        public int NumParcialidad { get; private set; }
        public decimal ImpSaldoAnt { get; private set; }
        public decimal ImpPagado { get; private set; }
        public decimal ImpSaldoInsoluto { get; private set; }
        public string ObjetoImpDR { get; private set; }
        public List<TrasladoDR> TrasladosDR { get; private set; }
        public List<RetencionDR> RetencionesDR { get; private set; }

        public DoctoRelacionado(dynamic nodoDocto)
        {
            // No null-conditional here, unlike Serie and Folio, so a missing IdDocumento fails at
            // runtime instead of giving null; MonedaDR and ObjetoImpDR behave the same way.
            IdDocumento = (string)nodoDocto["IdDocumento"].Value;
            Serie = (string)nodoDocto["Serie"]?.Value;
            Folio = (string)nodoDocto["Folio"]?.Value;
            MonedaDR = (string)nodoDocto["MonedaDR"].Value;
            // Yields null both when the key is absent, because TryParse of a null string returns
            // false, and when the text does not parse; "17.25" becomes 17.25m.
            EquivalenciaDR = decimal.TryParse((string)nodoDocto["EquivalenciaDR"]?.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal eq) ? eq : (decimal?)null;
            // A missing key falls back to "0", and unparsable text also gives 0, so the two cases
            // look the same.
            NumParcialidad = int.TryParse((string)nodoDocto["NumParcialidad"]?.Value ?? "0", out int np) ? np : 0;
            // Amounts parse with the invariant culture, so "1,234.50" becomes 1234.50m; an absent
            // or unparsable value becomes 0.
            ImpSaldoAnt = decimal.TryParse((string)nodoDocto["ImpSaldoAnt"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture, out decimal isa) ? isa : 0;
            ImpPagado = decimal.TryParse((string)nodoDocto["ImpPagado"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture, out decimal ip) ? ip : 0;
            ImpSaldoInsoluto = decimal.TryParse((string)nodoDocto["ImpSaldoInsoluto"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture, out decimal isi) ? isi : 0;
            ObjetoImpDR = (string)nodoDocto["ObjetoImpDR"].Value;

            // When the node has no ImpuestosDR child, TrasladosDR and RetencionesDR stay null
            // rather than empty.
            InitImpuestosDR(nodoDocto);
        }

        private void InitImpuestosDR(dynamic nodoDocto)
        {
            //IMPUESTOSDR
            dynamic nodoImpuestosDR = nodoDocto["pago20:ImpuestosDR"];
            if (nodoImpuestosDR == null) return;

            //TRASLADOSDR
            InitTrasladosDR(nodoImpuestosDR);

            //RETENCIONESDR
            InitRetencionesDR(nodoImpuestosDR);
        }

        private void InitRetencionesDR(dynamic nodoImpuestosDR)
        {
            // Created before any check, so once ImpuestosDR exists the list is empty rather than
            // null even if no withholding nodes follow.
            RetencionesDR = new List<RetencionDR>();

            //RETENCIONESDR
            dynamic nodoRetenciones = nodoImpuestosDR["pago20:RetencionesDR"];
            if (nodoRetenciones == null) return;

            // One withholding comes as a plain node and several as a JArray; both shapes become
            // list entries.
            dynamic nodosRetencionDR = nodoRetenciones["pago20:RetencionDR"];
            if (nodosRetencionDR == null) return;
            else if (nodosRetencionDR is JArray nodosRetencionDRArr)
            {
                foreach (JToken nodoRetencionDR in nodosRetencionDRArr)
                {
                    RetencionesDR.Add(new RetencionDR(nodoRetencionDR));
                }
            }
            else RetencionesDR.Add(new RetencionDR(nodosRetencionDR));
        }

        private void InitTrasladosDR(dynamic nodoImpuestosDR)
        {
            // Same rule as the withholdings: empty rather than null whenever ImpuestosDR is
            // present.
            TrasladosDR = new List<TrasladoDR>();

            //TRASLADOSDR
            dynamic nodoTraslados = nodoImpuestosDR["pago20:TrasladosDR"];
            if (nodoTraslados == null) return;

            dynamic nodosTrasladoDR = nodoTraslados["pago20:TrasladoDR"];
            if (nodosTrasladoDR == null) return;
            else if (nodosTrasladoDR is JArray nodosTrasladoDRArr)
            {
                foreach (JToken nodoTrasladoDR in nodosTrasladoDRArr)
                {
                    TrasladosDR.Add(new TrasladoDR(nodoTrasladoDR));
                }
            }
            else TrasladosDR.Add(new TrasladoDR(nodosTrasladoDR));
        }
    }
}

/*
 * Builds one read-only line item from a dynamic JSON node. Scalar attributes are read by name and
 * parsed, and then each nested "cfdi:" child node is turned into its own model objects by a
 * private helper. Amounts are parsed with the invariant culture, so a comma is only ever a
 * thousands separator. Each child collection accepts either a single object or a JArray and turns
 * both into a list. An absent child leaves its property null, except Impuestos, which is always a
 * list.
 */
using System.Collections.Generic;
using System.Globalization;
using JsonConvert = Newtonsoft.Json.JsonConvert;

namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models
{
    public class Concepto
    {
        public string ClaveProdServ { get; private set; }
        public string NoIdentificacion { get; private set; }
        public decimal Cantidad { get; private set; }
        public string ClaveUnidad { get; private set; }
        public string Unidad { get; private set; }
        public string Descripcion { get; private set; }
        public decimal ValorUnitario { get; private set; }
        public decimal Importe { get; private set; }
        public decimal? Descuento { get; private set; }
        public string ObjetoImp { get; private set; }
        public List<ConceptoImpuesto> Impuestos { get; private set; }
        public ACuentaTerceros ACuentaTerceros { get; private set; }
        public List<InformacionAduanera> InformacionAduanera { get; private set; }
        public List<CuentaPredial> CuentaPredial { get; private set; }
        public List<Parte> Parte { get; private set; }
        public Concepto(dynamic nodoConcepto)
        {
            //Asignamos la información de impuestos
            Impuestos = new List<ConceptoImpuesto>();

            // Impuestos is created before this guard, so a null node still gives an empty tax
            // list. Every other property keeps its default: null strings and lists, zero amounts
            // and a null Descuento.
            if (nodoConcepto == null)
                return;

            decimal cantidad = 0;
            // A missing attribute passes null to TryParse, which returns false and leaves 0. Text
            // that cannot be parsed, such as "abc", also gives 0. NumberStyles.Number with the
            // invariant culture reads "1,000.50" as 1000.50.
            decimal.TryParse(nodoConcepto["Cantidad"]?.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out cantidad);
            decimal valunitario = 0;
            decimal.TryParse(nodoConcepto["ValorUnitario"]?.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out valunitario);
            decimal importe = 0;
            // Importe is taken as given and is not recomputed from Cantidad times ValorUnitario,
            // so the three values can disagree.
            decimal.TryParse(nodoConcepto["Importe"]?.Value, NumberStyles.Number, CultureInfo.InvariantCulture, out importe);
            decimal descuento = 0;
            // An absent Descuento is replaced by "0", so for any non-null node this property holds
            // 0 rather than null.
            decimal.TryParse((nodoConcepto["Descuento"]?.Value) is null ? "0" : (nodoConcepto["Descuento"]?.Value), NumberStyles.Number, CultureInfo.InvariantCulture, out descuento);
            // The cast turns the dynamic Value into a string, and an absent attribute gives null.
            this.ClaveProdServ = (string)(nodoConcepto["ClaveProdServ"]?.Value);
            this.NoIdentificacion = (string)(nodoConcepto["NoIdentificacion"]?.Value);
            this.Cantidad = cantidad;
            this.ClaveUnidad = (string)(nodoConcepto["ClaveUnidad"]?.Value);
            this.Unidad = (string)(nodoConcepto["Unidad"]?.Value);
            this.Descripcion = (string)(nodoConcepto["Descripcion"]?.Value);
            this.ValorUnitario = valunitario;
            this.Importe = importe;
            this.Descuento = descuento;
            this.ObjetoImp = (string)(nodoConcepto["ObjetoImp"]?.Value);
            // InitImpuestos appends to the list created above, while the other helpers create
            // their own lists only when their child node exists.
            this.InitImpuestos(nodoConcepto);
            this.InitACuentaTerceros(nodoConcepto);
            this.InitInformacionAduanera(nodoConcepto);
            this.InitCuentaPredial(nodoConcepto);
            this.InitParte(nodoConcepto);
        }

        private void InitParte(dynamic nodoConcepto)
        {
            // The child may be a single object or a JArray of them, and both end up as a list. For
            // example, one Parte object gives a one-element list.
            var jp = nodoConcepto["cfdi:Parte"];
            if (jp == null)
                return;

            // The list is created only after the presence check, so an absent node leaves Parte
            // null rather than empty, and callers must check for null.
            this.Parte = new List<Parte>();

            if (jp is Newtonsoft.Json.Linq.JArray array)
                foreach (var x in array)
                    Parte.Add(new Parte(x));
            else
                this.Parte.Add(new Parte(jp));
        }
        /// <summary>
        /// Nodo que asienta la información de cuenta predial del concepto.
        /// </summary>
        /// <param name="nodoConcepto"></param>
        private void InitCuentaPredial(dynamic nodoConcepto)
        {
            var jp = nodoConcepto["cfdi:CuentaPredial"];
            if (jp == null)
                return;

            this.CuentaPredial = new List<CuentaPredial>();

            if (jp is Newtonsoft.Json.Linq.JArray array)
                foreach (var x in array)
                    CuentaPredial.Add(new CuentaPredial(x));
            else
                this.CuentaPredial.Add(new CuentaPredial(jp));
        }
        /// <summary>
        /// Nodo que asienta las aduanas utilizadas para la importación de un bien.
        /// </summary>
        /// <param name="nodoConcepto"></param>
        private void InitInformacionAduanera(dynamic nodoConcepto)
        {
            var jp = nodoConcepto["cfdi:InformacionAduanera"];
            if (jp == null)
                return;

            this.InformacionAduanera = new List<InformacionAduanera>();

            if (jp is Newtonsoft.Json.Linq.JArray array)
                foreach (var x in array)
                    InformacionAduanera.Add(new InformacionAduanera(x));
            else
                this.InformacionAduanera.Add(new InformacionAduanera(jp));
        }
        /// <summary>
        /// Nodo que indica que el comprobante ampara una operación de comisión 
        /// como comisionista.
        /// </summary>
        /// <param name="nodoConcepto"></param>
        private void InitACuentaTerceros(dynamic nodoConcepto)
        {
            var jp = nodoConcepto["cfdi:ACuentaTerceros"];
            if (jp == null)
                return;

            // There is no JArray branch here, so the node is passed to the constructor exactly as
            // it is.
            this.ACuentaTerceros = new ACuentaTerceros(jp);
        }
        /// <summary>
        /// Nodo opcional para expresar los impuestos aplicables a los conceptos amparados por el comprobante fiscal.
        /// </summary>
        /// <param name="nodoConcepto"></param>
        private void InitImpuestos(dynamic nodoConcepto)
        {
            var jp = nodoConcepto["cfdi:Impuestos"];
            if (jp == null)
                return;
            // Unlike the other helpers, this adds to the list made in the constructor, so an
            // absent node leaves Impuestos empty rather than null.
            if (jp is Newtonsoft.Json.Linq.JArray array)
                foreach (var x in array)
                    Impuestos.Add(new ConceptoImpuesto(x));
            else
                this.Impuestos.Add(new ConceptoImpuesto(jp));
        }
    }
}

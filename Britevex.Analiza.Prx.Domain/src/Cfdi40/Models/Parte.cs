using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models
{
    /// <summary>
    /// Cfdi40 parte(Concepto[].cs parte)
    /// </summary>
    public class Parte
    {
        /// <summary>
        /// Cfdi40 parte's ClaveProdServ attribute
        /// </summary>
        public string ClaveProdServ { get; private set; }

        /// <summary>
        /// Cfdi40 parte's NoIdentificacion attribute
        /// </summary>
        public string NoIdentificacion { get; private set; }

        /// <summary>
        /// Cfdi40 parte's Cantidad attribute
        /// </summary>
        public decimal Cantidad { get; private set; }

        /// <summary>
        /// Cfdi40 parte's Unidad attribute
        /// </summary>
        public string Unidad { get; private set; }

        /// <summary>
        /// Cfdi40 parte's Descripcion attribute
        /// </summary>
        public string Descripcion { get; private set; }

        /// <summary>
        /// Cfdi40 parte's ValorUnitario attribute
        /// </summary>
        public decimal? ValorUnitario { get; private set; }

        /// <summary>
        /// Cfdi40 parte's Importe attribute
        /// </summary>
        public decimal? Importe { get; private set; }

        /// <summary>
        /// Cfdi40 parte's InformacionAduanera nodes
        /// </summary>
        public List<InformacionAduanera> InformacionAduanera { get; private set; }

        /// <summary>
        /// it creates an instance of Cfdi40 parte object that maps cfdi40.xsd xml schema
        /// </summary>
        public Parte(dynamic nodoParte)
        {
            if (nodoParte == null) return;

            Decimal.TryParse(nodoParte["Cantidad"]?.Value, out decimal cantidad);
            Decimal.TryParse(nodoParte["ValorUnitario"]?.Value ?? "0", out decimal valorUnitario);
            Decimal.TryParse(nodoParte["Importe"]?.Value ?? "0", out decimal importe);

            this.Cantidad = cantidad;
            this.ValorUnitario = valorUnitario;
            this.Importe = importe;
            this.ClaveProdServ = nodoParte["ClaveProdServ"]?.Value;
            this.NoIdentificacion = nodoParte["NoIdentificacion"]?.Value;
            this.Unidad = nodoParte["Unidad"]?.Value;
            this.Descripcion = nodoParte["Descripcion"]?.Value;

            this.InitInformacionAduanera(nodoParte);
        }

        private void InitInformacionAduanera(dynamic nodoParte)
        {
            var nodosInfoAduanera = nodoParte["cfdi:InformacionAduanera"];
            if(nodosInfoAduanera == null)
                return;

            this.InformacionAduanera = new List<InformacionAduanera>();
            if (nodosInfoAduanera is JArray)
            {
                foreach (var item in nodosInfoAduanera)
                    this.InformacionAduanera.Add(new InformacionAduanera(item));
                return;
            }

            this.InformacionAduanera.Add(new InformacionAduanera(nodosInfoAduanera));
        }
    }
}

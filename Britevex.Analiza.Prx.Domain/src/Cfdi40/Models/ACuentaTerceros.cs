/*
 * Holds the third party an invoice line is billed on behalf of, copying four text values from a
 * dynamic node once at construction. Private setters keep them fixed afterwards.
 */
using Newtonsoft.Json;
using System.Xml.Schema;

namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models
{
    public class ACuentaTerceros
    {
        public string RfcACuentaTerceros { get; private set; }
        public string NombreACuentaTerceros { get; private set; }
        public string RegimenFiscalACuentaTerceros { get; private set; }
        public string DomilioFiscalACuentaTerceros { get; private set; }

        public ACuentaTerceros(dynamic nodoACuentaTerceros)
        {
            // A null node leaves all four properties null instead of throwing.
            if (nodoACuentaTerceros == null)
                return;
            RfcACuentaTerceros = nodoACuentaTerceros["RfcACuentaTerceros"].Value;
            NombreACuentaTerceros = nodoACuentaTerceros["NombreACuentaTerceros"].Value;
            RegimenFiscalACuentaTerceros = nodoACuentaTerceros["RegimenFiscalACuentaTerceros"].Value;
            // The key read is DomicilioFiscalACuentaTerceros.
            DomilioFiscalACuentaTerceros = nodoACuentaTerceros["DomicilioFiscalACuentaTerceros"].Value;
        }
    }
}

/*
 * Keeps one related invoice's UUID, read from a dynamic node.
 */
using Newtonsoft.Json;
using System.Xml.Schema;

namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models
{
    public class CfdiRelacionado
    {
        public string UUID { get; private set; }

        public CfdiRelacionado(dynamic nodoRelacionado)
        {
            // There is no null guard here, so the node must be non-null.
            UUID = nodoRelacionado["UUID"];
        }
    }
}

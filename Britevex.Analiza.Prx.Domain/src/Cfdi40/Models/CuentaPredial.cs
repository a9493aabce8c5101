/*
 * Reads the Numero attribute's value from a dynamic node; a null node leaves Numero null.
 */
namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models
{
    public class CuentaPredial
    {
        public string Numero { get; set; }

        public CuentaPredial(dynamic nodoCuentaPredial)
        {
            if (nodoCuentaPredial == null) return;

            Numero = nodoCuentaPredial["Numero"].Value;
        }
    }
}

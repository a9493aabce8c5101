/*
 * Builds one account record from a dynamically typed node by reading each attribute under the
 * names in Catalogo13XmlNames. The private setters fix every value once construction ends.
 */
using Britevex.Analiza.Prx.Domain.Anexo24.Catalogo13.Constants;

namespace Britevex.Analiza.Prx.Domain.Anexo24.Catalogo13.Models
{
    public class Ctas
    {
        public string CodAgrup { get; private set; }
        public string NumCta { get; private set; }
        public string Desc { get; private set; }
        public string SubCtaDe { get; private set; }
        public string Nivel { get; private set; }
        public string Natur { get; private set; }

        /// <summary>
        /// When a lookup yields null, the ?. operator leaves that property null rather than failing
        /// on .Value.
        /// </summary>
        public Ctas(dynamic cta)
        {
            CodAgrup = cta[Catalogo13XmlNames.AtributoCodAgrup]?.Value;
            NumCta = cta[Catalogo13XmlNames.AtributoNumCta]?.Value;
            Desc = cta[Catalogo13XmlNames.AtributoDesc]?.Value;
            SubCtaDe = cta[Catalogo13XmlNames.AtributoSubCtaDe]?.Value;
            Nivel = cta[Catalogo13XmlNames.AtributoNivel]?.Value;
            Natur = cta[Catalogo13XmlNames.AtributoNatur]?.Value;
        }
    }
}

/*
 * Builds one payment record from a dynamic JSON node, likely Newtonsoft tokens, by reading plain
 * attribute keys and "pago20:"-prefixed child nodes. The constructor reads the scalar fields
 * first, then fills the related-document list and the tax lists. Each child collection may arrive
 * either as a single object or as a JArray, so each helper handles both shapes.
 */
using Newtonsoft.Json.Linq;
using System.Globalization;

namespace Britevex.Analiza.Prx.Domain.Cfdi40.Models.Pagos20;

public class Pago
{
    #region Properties
    public DateTime FechaPago { get; private set; }
    public string FormaDePagoP { get; private set; }
    public string MonedaP { get; private set; }
    public decimal? TipoCambioP { get; private set; }
    public decimal Monto { get; private set; }
    public string NumOperacion { get; private set; }
    public string RfcEmisorCtaOrd { get; private set; }
    public string NomBancoOrdExt { get; private set; }
    public string CtaOrdenante { get; private set; }
    public string RfcEmisorCtaBen { get; private set; }
    public string CtaBeneficiario { get; private set; }
    public string TipoCadPago { get; private set; }
    public List<DoctoRelacionado> DoctoRelacionados { get; private set; }
    public List<TrasladoP> TrasladosP { get; private set; }
    public List<RetencionP> RetencionesP { get; private set; }
    #endregion

    #region Constructors
    /// <summary>
    /// Required keys (FechaPago, FormaDePagoP, MonedaP, Monto) are read without null checks, so a
    /// missing one makes construction throw.
    /// </summary>
    public Pago(dynamic nodoPago)
    {
        FechaPago = nodoPago["FechaPago"].Value;
        
        FormaDePagoP = nodoPago["FormaDePagoP"].Value;
        MonedaP = nodoPago["MonedaP"].Value;

        decimal outConvert = 0;
        // Parses with invariant culture, so "17.25" becomes 17.25. A missing or unparseable value
        // leaves outConvert at 0, so TipoCambioP is 0 and never null here.
        decimal.TryParse(nodoPago["TipoCambioP"]?.Value ?? "0", NumberStyles.Number, CultureInfo.InvariantCulture, out outConvert);
        TipoCambioP = outConvert;

        // Unlike TipoCambioP, a malformed Monto throws here rather than falling back to zero.
        Monto = decimal.Parse(nodoPago["Monto"].Value, CultureInfo.InvariantCulture);

        // The optional attributes use ?. so an absent key yields a null property instead of an
        // exception.
        NumOperacion = nodoPago["NumOperacion"]?.Value;
        RfcEmisorCtaOrd = nodoPago["RfcEmisorCtaOrd"]?.Value;
        NomBancoOrdExt = nodoPago["NomBancoOrdExt"]?.Value;
        CtaOrdenante = nodoPago["CtaOrdenante"]?.Value;
        RfcEmisorCtaBen = nodoPago["RfcEmisorCtaBen"]?.Value;
        CtaBeneficiario = nodoPago["CtaBeneficiario"]?.Value;
        TipoCadPago = nodoPago["TipoCadPago"]?.Value;
        
        InitDoctoRelacionados(nodoPago);
        InitImpuestosP(nodoPago);
    }
    private void InitImpuestosP(dynamic nodoPago)
    {
        dynamic nodoImpuestosP = nodoPago["pago20:ImpuestosP"];
        // When there is no ImpuestosP node, TrasladosP and RetencionesP stay null rather than
        // becoming empty lists.
        if (nodoImpuestosP == null) { return; }

        InitRetencionesP(nodoImpuestosP);
        InitTrasladosP(nodoImpuestosP);
    }
    private void InitTrasladosP(dynamic nodoImpuestosP)
    {
        // The list is created before the presence checks, so an ImpuestosP node without TrasladosP
        // gives an empty list, not null.
        TrasladosP = new List<TrasladoP>();

        dynamic nodos = nodoImpuestosP["pago20:TrasladosP"];
        if (nodos == null) { return; }

        dynamic nodo = nodos["pago20:TrasladoP"];
        if (nodo == null) { return; }

        // A lone child node is a single object; repeated children come as a JArray. Both shapes
        // end up as list entries.
        if (nodo is JArray nodosArray)
        {
            foreach (JToken i in nodosArray)
            {
                TrasladosP.Add(new TrasladoP(i));
            }
        }
        else
        {
            TrasladosP.Add(new TrasladoP(nodo));
        }
    }
    private void InitRetencionesP(dynamic nodoImpuestosP)
    {
        RetencionesP = new List<RetencionP>();

        dynamic nodos = nodoImpuestosP["pago20:RetencionesP"];
        if (nodos == null) { return; }

        dynamic nodo = nodos["pago20:RetencionP"];
        if (nodo == null) { return; }

        if (nodo is JArray nodosArray)
        {
            foreach (JToken i in nodosArray)
            {
                RetencionesP.Add(new RetencionP(i));
            }
        }
        else
        {
            RetencionesP.Add(new RetencionP(nodo));
        }
    }
    private void InitDoctoRelacionados(dynamic nodoPago)
    {
        // DoctoRelacionados is always non-null after construction, even when no related documents
        // are present.
        DoctoRelacionados = new List<DoctoRelacionado>();

        dynamic nodos = nodoPago["pago20:DoctoRelacionado"];
        if (nodos != null)
        {
            if (nodos is JArray nodosArray)
            {
                foreach (JToken i in nodosArray)
                {
                    DoctoRelacionados.Add(new DoctoRelacionado(i));
                }
            }
            else
            {
                DoctoRelacionados.Add(new DoctoRelacionado(nodos));
            }
        }
    }
    #endregion
}

/*
 * Invoice type filter of the synchronization documents, as a record with fixed shared instances.
 * DbValue is the letter stored in SincronizacionDocs.TipoComprobante; Todos has none and filters
 * nothing.
 */
namespace Britevex.Analiza.App.Domain.Enumerations;
public record TipoComprobante(int Id, string Name, string DbValue)
{
    public static readonly TipoComprobante Todos = new TipoComprobante(0, "Todos", null);
    public static readonly TipoComprobante Ingreso = new TipoComprobante(1, "Ingreso", "I");
    public static readonly TipoComprobante Egreso = new TipoComprobante(2, "Egreso", "E");
    public static readonly TipoComprobante Pago = new TipoComprobante(3, "Pago", "P");
    public static readonly TipoComprobante Nomina = new TipoComprobante(4, "Nómina", "N");

    public override string ToString()
    {
        return Name;
    }
}

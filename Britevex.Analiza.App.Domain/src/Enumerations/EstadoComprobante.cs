/*
 * Represents an invoice status, Vigente (0) or Cancelado (1), as a record with two shared
 * instances that convert implicitly to and from their integer id.
 */
namespace Britevex.Analiza.App.Domain.Enumerations;
public record EstadoComprobante(int Id, string Name)
{
    public static readonly EstadoComprobante Vigente = new EstadoComprobante(0, "Vigente");
    public static readonly EstadoComprobante Cancelado = new EstadoComprobante(1, "Cancelado");

    public static implicit operator int(EstadoComprobante estadoComprobante) => estadoComprobante.Id;
    /// <summary>
    /// Any id other than 0 or 1 throws, so a stored status outside that pair cannot be turned back
    /// into this type.
    /// </summary>
    public static implicit operator EstadoComprobante(int id) => Create(id);

    private static EstadoComprobante Create(int id)
    {
        return id switch
        {
            0 => Vigente,
            1 => Cancelado,
            _ => throw new Exception($"Estado del comprobante is not supported: {id}"),
        };
    }

    public override string ToString()
    {
        return Name;
    }
}

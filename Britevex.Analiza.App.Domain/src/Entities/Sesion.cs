/*
 * Signed-in user session kept in the Sesiones table, keyed by e-mail, with the identity as JSON.
 */
namespace Britevex.Analiza.App.Domain.Entities;

public class Sesion : EntityBase
{
    public string Email { get; set; }
    public DateTime FechaCreacion { get; set; }
    public DateTime? FechaExpiracion { get; set; }
    public string IdentidadBritevexJson { get; set; }
    public int TotalSesiones { get; set; }
    public DateTime UltimoAccesso { get; set; }
}

/*
 * Defines migration outcome codes; value 1 is unassigned, so errors start at 2.
 */
namespace Britevex.Analiza.Migracion
{
    public enum Resultado
    {
        Ok = 0,
        ErrorDesinstalar = 2,
        ErrorInstalar = 3,
        Cancelado = 4
    }
}

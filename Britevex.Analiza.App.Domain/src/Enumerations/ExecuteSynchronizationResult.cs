/*
 * Lists the outcomes of running a synchronization, from success (0) to an unexpected error (4),
 * each with the Spanish text shown to the user. It converts implicitly to and from the integer id,
 * and ToString returns that text.
 */
namespace Britevex.Analiza.App.Domain.Enumerations;
public record ExecuteSynchronizationResult(int Id, string Description)
{
    /// <summary>
    /// Each getter builds a new instance, but record equality compares Id and Description, so a
    /// result still equals the same property read again.
    /// </summary>
    public static ExecuteSynchronizationResult Success { get => new ExecuteSynchronizationResult(0, "Sincronización exitosa"); }
    public static ExecuteSynchronizationResult ErrorPeriodoNoSeleccionado { get => new ExecuteSynchronizationResult(1, "Periodo no seleccionado"); }
    public static ExecuteSynchronizationResult ErrorSincronizacionNoCreada { get => new ExecuteSynchronizationResult(2, "Ocurrió un fallo al crear la sincronización, revise que BriteVex® ADD este instalado y configurado correctamente."); }
    public static ExecuteSynchronizationResult ErrorAlEnviarSincronizacion { get => new ExecuteSynchronizationResult(3, "No se pudo enviar la sincronización a BriteVex Anticipa®"); }
    public static ExecuteSynchronizationResult ErrorNoControlado { get => new ExecuteSynchronizationResult(4, "Error no esperado, contacte a su administrador para que revise que el sistema se encuentra instalado y configurado correctamente."); }

    public static implicit operator int(ExecuteSynchronizationResult item) => item.Id;
    /// <summary>
    /// Ids 0–4 map back to the matching outcome, and any other id throws.
    /// </summary>
    public static implicit operator ExecuteSynchronizationResult(int id) => Create(id);

    private static ExecuteSynchronizationResult Create(int id) =>
        id switch
        {
            0 => Success,
            1 => ErrorPeriodoNoSeleccionado,
            2 => ErrorSincronizacionNoCreada,
            3 => ErrorAlEnviarSincronizacion,
            4 => ErrorNoControlado,
            _ => throw new Exception($"Estado del comprobante is not supported: {id}"),
        };

    public override string ToString() => Description;
}

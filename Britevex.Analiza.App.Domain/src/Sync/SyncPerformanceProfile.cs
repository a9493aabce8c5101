/*
 * Maps a server's CPU core count to one of three fixed tuning profiles. Each profile sets how many
 * chunks run in parallel, how many files go in a chunk and how many S3 downloads run at once. The
 * profiles sit in a static array ordered by ascending core range, and GetProfileForCores scans
 * that array for the first range containing the count. ToString formats a profile for logs and
 * prints an unbounded top as ∞.
 */
namespace Britevex.Analiza.App.Domain.Sync;

/// <summary>
/// Perfiles de rendimiento basados en el hardware del servidor.
/// Ajusta la cantidad de tareas en paralelo según los cores disponibles.
/// </summary>
public class SyncPerformanceProfile
{
    /// <summary>
    /// Nivel de rendimiento del perfil.
    /// </summary>
    public PerformanceLevel Level { get; init; }

    /// <summary>
    /// Número mínimo de cores para activar este nivel de rendimiento.
    /// </summary>
    public int MinCores { get; init; }

    /// <summary>
    /// Número máximo de cores antes de pasar al siguiente nivel.
    /// </summary>
    public int MaxCores { get; init; }

    /// <summary>
    /// Chunks procesados en paralelo.
    /// </summary>
    public int ChunksParallelism { get; init; }

    /// <summary>
    /// Tamaño del chunk para JIT.
    /// </summary>
    public int ChunkSize { get; init; }

    /// <summary>
    /// Descargas simultáneas de S3.
    /// </summary>
    public int S3DownloadsParallelism { get; init; }

    /// <summary>
    /// Perfiles de rendimiento predefinidos ordenados por cores (ascendente).
    /// </summary>
    public static readonly SyncPerformanceProfile[] Profiles =
    {
        // LOW (1-4 cores)
        new SyncPerformanceProfile
        {
            // The ranges 1–4, 5–8 and 9–int.MaxValue meet with no gaps or overlaps, so every
            // positive core count falls into exactly one profile.
            Level = PerformanceLevel.Low,
            MinCores = 1,
            MaxCores = 4,
            ChunksParallelism = 3,
            ChunkSize = 100,
            S3DownloadsParallelism = 100
        },

        // MEDIUM (5-8 cores)
        new SyncPerformanceProfile
        {
            Level = PerformanceLevel.Medium,
            MinCores = 5,
            MaxCores = 8,
            ChunksParallelism = 5,          // 5 chunks en paralelo
            ChunkSize = 10,
            S3DownloadsParallelism = 10    // 10 descargas de S3 en paralelo
        },

        // HIGH (9+ cores)
        new SyncPerformanceProfile
        {
            Level = PerformanceLevel.High,
            MinCores = 9,
            MaxCores = int.MaxValue,
            ChunksParallelism = 10,        // 10 chunks en paralelo
            ChunkSize = 10,
            S3DownloadsParallelism = 10    // 10 descargas de S3 en paralelo
        }
    };

    /// <summary>
    /// Obtiene el perfil apropiado basado en los cores detectados.
    /// </summary>
    /// <param name="cpuCores">Número de cores del servidor.</param>
    /// <returns>Perfil de rendimiento correspondiente.</returns>
    public static SyncPerformanceProfile GetProfileForCores(int cpuCores)
    {
        // Returns on the first match. For example, 6 cores fails Low (6 > 4) and matches Medium,
        // giving 5 parallel chunks of 10 files and 10 S3 downloads.
        foreach (var profile in Profiles)
        {
            // Both bounds are inclusive. Only a count below 1, such as 0 or a negative value,
            // matches nothing and falls through to Profiles[0], so Low must stay first in the
            // array.
            if (cpuCores >= profile.MinCores && cpuCores <= profile.MaxCores)
            {
                return profile;
            }
        }

        // Fallback: retornar perfil más bajo (seguridad)
        return Profiles[0];
    }

    /// <summary>
    /// Representación textual del perfil para logging.
    /// </summary>
    public override string ToString() =>
        $"[{Level}] Cores={MinCores}-{(MaxCores == int.MaxValue ? "∞" : MaxCores.ToString())}, " +
        $"Chunks={ChunksParallelism}, Size={ChunkSize}, S3={S3DownloadsParallelism}";
}

/*
 * A CFDI to download from its presigned URL and create in ADD. FromSyncronizationDiff pairs each
 * presigned link the cloud returned with the run's differing document of the same UUID.
 */
using Britevex.Analiza.App.Domain.Entities;
using Britevex.Analiza.App.Domain.Models;

namespace Britevex.Analiza.App.Domain.Dtos;

public class DtoSynchronizationDifference
{
    /// <summary>
    /// Local SincronizacionDocs id; 0 when the UUID is not among the run's differences.
    /// </summary>
    public int Id { get; set; }
    public string GuidEmpresa { get; set; }
    public string Uuid { get; set; }
    public string PresignedUrl { get; set; }
    public bool EsEmitido { get; set; }

    public static List<DtoSynchronizationDifference> FromSyncronizationDiff(SincronizacionSummary summary, AddSynchronizationResponse response)
    {
        var diffs = new List<DtoSynchronizationDifference>();
        var docs = (summary?.Diferences ?? []).ToLookup(d => d.TfdUuid, StringComparer.OrdinalIgnoreCase);
        foreach (var presigned in response?.Presigneds ?? [])
        {
            var doc = docs[presigned.Uuid].FirstOrDefault();
            diffs.Add(new DtoSynchronizationDifference
            {
                Id = doc?.Id ?? 0,
                GuidEmpresa = summary?.AddCompanyGuid,
                Uuid = presigned.Uuid,
                PresignedUrl = presigned.Presigned,
                EsEmitido = doc?.SincronizacionDetalle?.EsEmitido ?? false
            });
        }
        return diffs;
    }
}

/*
 * A ZIP built from ready files of one license, tenant and file type, with the files it holds.
 */
using Britevex.Analiza.App.Domain.Entities;

namespace Britevex.Analiza.App.Domain.Dtos;

public class DtoZipMetadata
{
    public int Index { get; set; }
    public string ZipFileName { get; set; }
    public string ZipFullPath { get; set; }
    public string ErroneoFullPath { get; set; }
    public string LicenseId { get; set; }
    public string TenantId { get; set; }
    public FileType FileType { get; set; }
    public List<DtoMetadataFile> Files { get; set; } = new();
}

/*
 * Per-file processing record that converts to and from the MetadataFile entity. Its private
 * constructor blocks direct construction, so instances come from FromEntity or from
 * DtoMetadataFileBuilder, which reaches the constructor through reflection. ToEntity and
 * FromEntity copy the same sixteen fields, while NumberFile, TotalFiles and FileContent are not
 * copied, so a round trip through the entity resets them to 0, 0 and null.
 */
using Britevex.Analiza.App.Domain.Entities;

namespace Britevex.Analiza.App.Domain.Dtos;

public sealed class DtoMetadataFile
{
    private DtoMetadataFile() { }

    /// <summary>
    /// Set to local time at construction; FromEntity and the builder both overwrite it.
    /// </summary>
    public DateTime CreateAt { get; set; } = DateTime.Now;
    public string Hash { get; set; }
    public string TenantId { get; set; }
    public string LicenseId { get; set; }
    public string Index { get; set; }
    public string Name { get; set; }
    public string ZipName { get; set; }
    public string ProcessingPath { get; set; }
    public string ErrorFinalPath { get; set; }
    public string FinalPath { get; set; }
    public FileStatus Status { get; set; }
    public FileType FileType { get; set; }
    public DateTime? ValidationAt { get; set; }
    public DateTime? EndAt { get; set; }
    public int NumberFile { get; set; }
    public int TotalFiles { get; set; }
    public string FileContent { get; set; }
    /// <summary>
    /// Valid means ErrorMessage is null or empty; the builder defaults it to empty, so a built file
    /// counts as valid until WithErrorMessage sets text.
    /// </summary>
    public bool IsValid => string.IsNullOrEmpty(ErrorMessage);
    public string ErrorMessage { get; set; }
    public string BatchId { get; set; }

    public MetadataFile ToEntity()
    {
        return new MetadataFile
        {
            Hash = Hash,
            Index = Index,
            TenantId = TenantId,
            LicenseId = LicenseId,
            Name = Name,
            ZipName = ZipName,
            ProcessingPath = ProcessingPath,
            FinalPath = FinalPath,
            Status = Status,
            FileType = FileType,
            CreateAt = CreateAt,
            ValidationAt = ValidationAt,
            ErrorFinalPath = ErrorFinalPath,
            ErrorMessage = ErrorMessage,
            EndAt = EndAt,
            BatchId = BatchId
        };
    }

    /// <summary>
    /// Reads entity members without a null check, so entity must not be null.
    /// </summary>
    public static DtoMetadataFile FromEntity(MetadataFile entity)
    {
        return new DtoMetadataFile
        {
            Hash = entity.Hash,
            Index = entity.Index,
            TenantId = entity.TenantId,
            LicenseId = entity.LicenseId,
            Name = entity.Name,
            ZipName = entity.ZipName,
            ProcessingPath = entity.ProcessingPath,
            FinalPath = entity.FinalPath,
            Status = entity.Status,
            FileType = entity.FileType,
            CreateAt = entity.CreateAt,
            ValidationAt = entity.ValidationAt,
            ErrorFinalPath = entity.ErrorFinalPath,
            ErrorMessage = entity.ErrorMessage,
            EndAt = entity.EndAt,
            BatchId = entity.BatchId
        };
    }
}

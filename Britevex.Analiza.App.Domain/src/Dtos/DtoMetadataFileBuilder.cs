/*
 * Fluent builder for DtoMetadataFile: NewBuilder starts with every string field empty and CreateAt
 * at the current local time, each With method stores one value and returns the same builder for
 * chaining, and Build creates a fresh DtoMetadataFile and copies every stored value onto it. Build
 * does not reset the fields, so calling it twice yields two separate objects with equal values,
 * and a builder reused after Build keeps its earlier settings.
 */
using System.Reflection;
using Britevex.Analiza.App.Domain.Entities;

namespace Britevex.Analiza.App.Domain.Dtos;

public sealed class DtoMetadataFileBuilder
{
    /// <summary>
    /// Fields mirror DtoMetadataFile's settable properties; enums left unset keep their default of
    /// zero and ints left unset stay 0.
    /// </summary>
    private string _hash;
    private string _tenantId;
    private string _licenseId;
    private string _index;
    private string _name;
    private string _zipName;
    private string _processingPath;
    private string _errorFinalPath;
    private string _finalPath;
    private FileStatus _status;
    private FileType _fileType;
    /// <summary>
    /// Captured when the builder is created, not when Build runs, so a builder kept around stamps
    /// its own creation time unless WithCreateAt overrides it.
    /// </summary>
    private DateTime _createAt = DateTime.Now;
    private DateTime? _validationAt;
    private DateTime? _endAt;
    private int _numberFile;
    private int _totalFiles;
    private string _fileContent;
    private string _errorMessage;
    private string _batchId;

    /// <summary>
    /// Private so instances come only from NewBuilder; strings start empty rather than null, which
    /// gives a built object an empty ErrorMessage and so IsValid true by default.
    /// </summary>
    private DtoMetadataFileBuilder()
    {
        _hash = string.Empty;
        _tenantId = string.Empty;
        _licenseId = string.Empty;
        _index = string.Empty;
        _name = string.Empty;
        _zipName = string.Empty;
        _processingPath = string.Empty;
        _errorFinalPath = string.Empty;
        _finalPath = string.Empty;
        _fileContent = string.Empty;
        _errorMessage = string.Empty;
        _batchId = string.Empty;
    }

    public static DtoMetadataFileBuilder NewBuilder() => new();

    /// <summary>
    /// Each With method stores its argument as given, including null, which replaces the empty
    /// default.
    /// </summary>
    public DtoMetadataFileBuilder WithHash(string hash)
    {
        _hash = hash;
        return this;
    }

    public DtoMetadataFileBuilder WithTenantId(string tenantId)
    {
        _tenantId = tenantId;
        return this;
    }

    public DtoMetadataFileBuilder WithLicenseId(string licenseId)
    {
        _licenseId = licenseId;
        return this;
    }

    public DtoMetadataFileBuilder WithIndex(string index)
    {
        _index = index;
        return this;
    }

    public DtoMetadataFileBuilder WithName(string name)
    {
        _name = name;
        return this;
    }

    public DtoMetadataFileBuilder WithZipName(string zipName)
    {
        _zipName = zipName;
        return this;
    }

    public DtoMetadataFileBuilder WithProcessingPath(string processingPath)
    {
        _processingPath = processingPath;
        return this;
    }

    public DtoMetadataFileBuilder WithErrorFinalPath(string errorFinalPath)
    {
        _errorFinalPath = errorFinalPath;
        return this;
    }

    public DtoMetadataFileBuilder WithFinalPath(string finalPath)
    {
        _finalPath = finalPath;
        return this;
    }

    public DtoMetadataFileBuilder WithStatus(FileStatus status)
    {
        _status = status;
        return this;
    }

    public DtoMetadataFileBuilder WithFileType(FileType fileType)
    {
        _fileType = fileType;
        return this;
    }

    public DtoMetadataFileBuilder WithCreateAt(DateTime createAt)
    {
        _createAt = createAt;
        return this;
    }

    public DtoMetadataFileBuilder WithValidationAt(DateTime? validationAt)
    {
        _validationAt = validationAt;
        return this;
    }

    public DtoMetadataFileBuilder WithEndAt(DateTime? endAt)
    {
        _endAt = endAt;
        return this;
    }

    public DtoMetadataFileBuilder WithNumberFile(int numberFile)
    {
        _numberFile = numberFile;
        return this;
    }

    public DtoMetadataFileBuilder WithTotalFiles(int totalFiles)
    {
        _totalFiles = totalFiles;
        return this;
    }

    public DtoMetadataFileBuilder WithFileContent(string fileContent)
    {
        _fileContent = fileContent;
        return this;
    }

    public DtoMetadataFileBuilder WithErrorMessage(string errorMessage)
    {
        _errorMessage = errorMessage;
        return this;
    }

    /// <summary>
    /// Takes a Guid and stores its default string form, 32 hex digits grouped 8-4-4-4-12 with
    /// hyphens, because DtoMetadataFile.BatchId is a string.
    /// </summary>
    public DtoMetadataFileBuilder WithBatchId(Guid batchId)
    {        
        _batchId = batchId.ToString();
        return this;
    }

    public DtoMetadataFile Build()
    {
        // The DtoMetadataFile constructor is private, so reflection with non-public instance
        // binding and an empty argument array calls it; if no such constructor existed,
        // CreateInstance would throw MissingMethodException instead of returning null.
        var metadataFile = (DtoMetadataFile)Activator.CreateInstance(
            typeof(DtoMetadataFile),
            BindingFlags.Instance | BindingFlags.NonPublic,
            null,
            [],
            null)!;

        // Every field is copied here, including NumberFile, TotalFiles and FileContent, which
        // ToEntity later leaves out.
        metadataFile.CreateAt = _createAt;
        metadataFile.EndAt = _endAt;
        metadataFile.ErrorFinalPath = _errorFinalPath;
        metadataFile.ErrorMessage = _errorMessage;
        metadataFile.FileContent = _fileContent;
        metadataFile.FileType = _fileType;
        metadataFile.FinalPath = _finalPath;
        metadataFile.Hash = _hash;
        metadataFile.Index = _index;
        metadataFile.LicenseId = _licenseId;
        metadataFile.Name = _name;
        metadataFile.NumberFile = _numberFile;
        metadataFile.ProcessingPath = _processingPath;
        metadataFile.Status = _status;
        metadataFile.TenantId = _tenantId;
        metadataFile.TotalFiles = _totalFiles;
        metadataFile.ValidationAt = _validationAt;
        metadataFile.ZipName = _zipName;
        metadataFile.BatchId = _batchId;
        return metadataFile;
    }
}

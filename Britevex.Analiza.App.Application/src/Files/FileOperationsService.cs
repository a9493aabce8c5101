/*
 * Prepares one inbound file for processing and returns the metadata records that describe it.
 * Every call computes a content hash, a fresh GUID index and the processing, final and error
 * paths, and makes sure an Erroneos folder exists under the output path. An XML file is copied
 * into the processing folder and gets one record. A ZIP archive is extracted to a temp folder and
 * moved to the output path, and each extracted .xml goes back through PreProcessFile tagged with
 * the ZIP's name. Any other file is moved to the error path and recorded with Error status, so the
 * returned list may hold zero, one or many records.
 */
using Britevex.Analiza.App.Application.Extensions;
using Britevex.Analiza.App.Domain.Abstractions.Files;
using Britevex.Analiza.App.Domain.Dtos;
using Britevex.Analiza.App.Domain.Entities;
using Microsoft.Extensions.Logging;

namespace Britevex.Analiza.App.Application.Files;

public class FileOperationsService : IFileOperationsService
{
    /// <summary>
    /// The same constant is used by the extension switch and by the filter on extracted files, so
    /// both recognise the same files as XML.
    /// </summary>
    private const string XML_EXTENSION = ".xml";
    private readonly ILogger<FileOperationsService> _logger;

    public FileOperationsService(ILogger<FileOperationsService> logger)
    {
        _logger = logger;
    }

    public async Task<List<DtoMetadataFile>> PreProcessFile(FileInfo file, string scanPathProcessing,
        string scanPathOuput, string tenantId, string licenseId, Guid batchId, string zipName = "")
    {
        var fileList = new List<DtoMetadataFile>();

        var newName = file.Name;
        // The hash becomes the record's Hash, which EndProcessingFileService uses to ask whether
        // the file was flagged as erroneous.
        var hashName = await file.GetHashNameAsync();
        // newName equals file.Name, so every path keeps the original name. For a.xml, with
        // processing folder P and output folder O, the paths are P\a.xml, O\a.xml and
        // O\Erroneos\a.xml.
        var processingPath = Path.Combine(scanPathProcessing, newName);
        var finalPath = Path.Combine(scanPathOuput, file.Name);

        // Crear directorio de erroneos
        var errorPath = Path.Combine(scanPathOuput, "Erroneos");
        var errorFinalPath = Path.Combine(errorPath, file.Name);
        // A new GUID is drawn on every call, so two records for the same content share a hash but
        // differ by index.
        var index = Guid.NewGuid().ToString();


        if (!Directory.Exists(errorPath))
            Directory.CreateDirectory(errorPath);


        // Each record starts in the OnWait status.
        var dtoMetadataFile = DtoMetadataFileBuilder.NewBuilder()
            .WithHash(hashName)
            .WithIndex(index)
            .WithTenantId(tenantId)
            .WithLicenseId(licenseId)
            .WithName(file.Name)
            .WithZipName(zipName)
            .WithProcessingPath(processingPath)
            .WithErrorFinalPath(errorFinalPath)
            .WithFinalPath(finalPath)
            .WithCreateAt(DateTime.Now)
            .WithStatus(FileStatus.OnWait)
            .WithBatchId(batchId)
            .Build();

        // The extension is lower-cased first, so A.XML and b.Zip take the XML and ZIP branches. A
        // file with no extension falls to the default branch.
        switch (file.Extension.ToLowerInvariant())
        {
            case XML_EXTENSION:
                await HandleXmlFile(fileList, dtoMetadataFile, file, processingPath);
                break;
            case ".zip":
                await HandleZipFile(fileList, index, tenantId, licenseId, batchId, file, processingPath, finalPath,
                    scanPathProcessing, scanPathOuput);
                break;
            default:
                HandleInvalidFile(fileList, hashName, index, tenantId, licenseId, batchId, file, errorFinalPath,
                    zipName);
                break;
        }

        return fileList;
    }

    /// <summary>
    /// The inbound file is read and written to the processing path, not moved, so it stays where it
    /// was. The copy is stamped with the current creation and write times. On any failure the
    /// record is still added, marked Error with the exception message, so each XML input yields
    /// exactly one record.
    /// </summary>
    private async Task HandleXmlFile(List<DtoMetadataFile> fileList, DtoMetadataFile dtoMetadataFile, FileInfo file,
        string newPath)
    {
        try
        {
            // Leer el contenido del archivo
            var fileContent = await File.ReadAllTextAsync(file.FullName);

            // Generar la ruta del directorio temporal
            var hydraDir = Path.GetDirectoryName(newPath);
            if (!Directory.Exists(hydraDir)) Directory.CreateDirectory(hydraDir!);

            // Escribir el archivo en la ubicación temporal
            await File.WriteAllTextAsync(newPath, fileContent);

            // Actualizar las fechas de creación y modificación del archivo
            File.SetCreationTime(newPath, DateTime.Now);
            File.SetLastWriteTime(newPath, DateTime.Now);
        }
        catch (IOException ioEx)
        {
            _logger.LogError(ioEx, "Error de E/S al procesar el archivo {0}", file.Name);

            // Modificar el DTO para reflejar el estado de error
            dtoMetadataFile.Status = FileStatus.Error;
            dtoMetadataFile.ErrorMessage = "Error al procesar el archivo: " + ioEx.Message;
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error al procesar el archivo {0}", file.Name);

            // Modificar el DTO para reflejar el estado de error
            dtoMetadataFile.Status = FileStatus.Error;
            dtoMetadataFile.ErrorMessage = "Error al procesar el archivo: " + ex.Message;
        }

        // Agregar el DTO a la lista independientemente del resultado
        fileList.Add(dtoMetadataFile);
    }

    /// <summary>
    /// Extraction must come before the move, because ExtractFilesFromArchive opens the archive at
    /// its inbound location.
    /// </summary>
    private async Task HandleZipFile(List<DtoMetadataFile> metadataFiles, string index, string tenantId,
        string licenseId, Guid batchId, FileInfo inboundFile, string newPath,
        string finalArchivePath, string scanProcessingPath, string scanOutputPath)
    {
        var extractedFilePaths = ExtractFilesFromArchive(inboundFile);

        MoveFileToFinalPath(inboundFile, finalArchivePath);

        await ProcessExtractedFiles(extractedFilePaths, scanProcessingPath, scanOutputPath,
            tenantId, licenseId, batchId, inboundFile.Name, metadataFiles);
    }

    private ICollection<string> ExtractFilesFromArchive(FileInfo inboundFile)
    {
        var extractedFilePaths = new List<string>();

        // The read stream and the archive are disposed before this method returns, which releases
        // the file before MoveFileToFinalPath moves it.
        using (Stream readStream = File.Open(inboundFile.FullName, FileMode.Open))
        {
            var temporaryFolder = GetDecompressionFolder(inboundFile);

            using (var archive = new System.IO.Compression.ZipArchive(readStream))
            {
                foreach (var entry in archive.Entries)
                {
                    var entryPath = ExtractEntryToFile(temporaryFolder, entry);
                    // Directory entries yield null and are left out of the list.
                    if (entryPath != null) extractedFilePaths.Add(entryPath);
                }
            }
        }

        return extractedFilePaths;
    }

    private string GetDecompressionFolder(FileInfo file)
    {
        // For report.zip the name becomes report, so entries are extracted under the system temp
        // folder in a subfolder named report.
        var name = file.Name.Replace(file.Extension, string.Empty);
        var temporaryFolder = Path.Combine(Path.GetTempPath(), name);

        if (!Directory.Exists(temporaryFolder)) Directory.CreateDirectory(temporaryFolder);

        return temporaryFolder;
    }

    private string? ExtractEntryToFile(string temporaryFolder, System.IO.Compression.ZipArchiveEntry entry)
    {
        var entryPath = Path.GetFullPath(Path.Combine(temporaryFolder, entry.Name));
        var filenameTemporary = Path.GetFileName(entryPath);

        // Entries that end in a slash, such as docs/, have an empty Name, so nothing is written
        // for them.
        if (filenameTemporary.Length == 0) return null;

        // FileMode.Create overwrites any file of the same name left in the temp folder.
        using (Stream writeStream = File.Open(entryPath, FileMode.Create, FileAccess.Write, FileShare.None))
        using (var readStream = entry.Open())
        {
            readStream.CopyTo(writeStream);
        }

        return entryPath;
    }

    private void MoveFileToFinalPath(FileInfo inboundFile, string finalPath)
    {
        // File.Move without overwrite throws when the destination exists, so an existing file
        // there is deleted first.
        if (File.Exists(finalPath))
            File.Delete(finalPath);

        File.Move(inboundFile.FullName, finalPath);
    }

    private async Task ProcessExtractedFiles(ICollection<string> extractedFilePaths, string processingPath,
        string outputPath, string tenantId, string licenseId, Guid batchId, string originalFileName,
        List<DtoMetadataFile> metadataFiles)
    {
        foreach (var file in extractedFilePaths)
        {
            var fileInfo = new FileInfo(file);
            var extension = Path.GetExtension(file);

            // The comparison ignores case, and extracted files that are not XML are skipped and
            // remain in the temp folder.
            if (string.Equals(extension, XML_EXTENSION, StringComparison.OrdinalIgnoreCase))
            {
                _logger.LogInformation("Preprocessing file " + fileInfo.Name + " from ZIP " + originalFileName);
                // The extracted copy has a .xml extension, so this nested call takes the XML
                // branch. The archive's name is passed as zipName, and the copy's paths are built
                // from the same processing and output folders.
                var metadataFile = await PreProcessFile(fileInfo, processingPath, outputPath, tenantId, licenseId,
                    batchId, originalFileName);
                metadataFiles.AddRange(metadataFile);
            }
        }
    }

    private void HandleInvalidFile(List<DtoMetadataFile> fileList, string hashName, string index, string tenantId,
        string licenseId, Guid batchId, FileInfo file, string errorPath, string zipName)
    {
        // The move replaces any existing file at the error path. Afterwards file points to the new
        // location, but its Name is unchanged, so the log and the record use the original name.
        file.MoveTo(errorPath, true);
        _logger.LogError("File " + file.Name + " is not valid XML or ZIP file");

        // Processing and final paths are left empty, so EndProcessingFileService skips its move
        // step for this record.
        var dtoMetadataFile = DtoMetadataFileBuilder.NewBuilder()
            .WithHash(hashName)
            .WithIndex(index)
            .WithTenantId(tenantId)
            .WithLicenseId(licenseId)
            .WithName(file.Name)
            .WithZipName(zipName)
            .WithProcessingPath(string.Empty)
            .WithErrorFinalPath(errorPath)
            .WithFinalPath(string.Empty)
            .WithCreateAt(DateTime.Now)
            .WithErrorMessage("File " + file.Name + " is not valid XML or ZIP file")
            .WithStatus(FileStatus.Error)
            .WithBatchId(batchId)
            .Build();

        fileList.Add(dtoMetadataFile);
    }
}

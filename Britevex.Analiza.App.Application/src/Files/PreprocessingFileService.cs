/*
 * Collects input files for one preprocessing run, records each as metadata, validates it, and
 * packs the ready files into ZIP archives for upload. PreProcessingFiles gathers metadata from
 * three sources: the XML en Linea service when it is enabled, records the metadata service returns
 * as on process, and a recursive scan of the input folder. Each scanned file goes through
 * PreProcessFile, which moves XML files to the processing folder and extracts ZIPs, sending each
 * extracted XML back through itself. Every record is then upserted, validated and reported as
 * progress on the event bus. Records still Ready are zipped by GenerateGroupedZipsAsync, and the
 * resulting list goes to the upload service.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Britevex.Analiza.App.Application.Events;
using Britevex.Analiza.App.Application.Extensions;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Dtos;
using Britevex.Analiza.App.Domain.Entities;
using Britevex.Analiza.App.Domain.Enumerations;
using Britevex.Analiza.App.Domain.Config;
using Britevex.GarbeDor.EvtBus.Abstractions;
using Microsoft.Extensions.Logging;

namespace Britevex.Analiza.App.Application.Files;

public class PreprocessingFileService : IPreprocessingFileService
{
    private readonly IMetadataFileService _metadataFileService;
    private readonly IValidationFileService _validationFileService;
    private readonly IUploadZipService _uploadZipService;
    private readonly ILoginUser _loginUser;
    private readonly ILogger _logger;
    private readonly IEventBus _eventBus;
    private readonly IXmlEnLineaScanFilesService _xmlEnLineaScanFilesService;

    public PreprocessingFileService(
        IMetadataFileService metadataFileService,
        IValidationFileService validationFileService,
        ILoginUser loginUser,
        IEventBus eventBus,
        IXmlEnLineaScanFilesService xmlEnLineaScanFilesService,
        IUploadZipService uploadZipService,
        ILogger<PreprocessingFileService> logger)
    {
        _metadataFileService = metadataFileService;
        _validationFileService = validationFileService;
        _loginUser = loginUser;
        _logger = logger;
        _eventBus = eventBus;
        _xmlEnLineaScanFilesService = xmlEnLineaScanFilesService;
        _uploadZipService = uploadZipService;
    }

    /// <summary>
    /// Walks the tree depth first, so files in subfolders are added before the folder's own files.
    /// Only names ending in .xml or .zip are kept, compared without regard to case. An exception is
    /// caught inside the call for that folder, so the rest of that folder is skipped. Paths already
    /// added stay in the list, and the parent call goes on with its next subfolder.
    /// </summary>
    private void GetFiles(string directory, List<string> files)
    {
        try
        {
            var subDirs = Directory.GetDirectories(directory);
            foreach (var d in subDirs)
            {
                GetFiles(d, files);
            }

            var entries = Directory.GetFiles(directory);
            foreach (var f in entries)
            {
                if (f.EndsWith(".xml", StringComparison.OrdinalIgnoreCase))
                {
                    files.Add(f);
                }
                else if (f.EndsWith(".zip", StringComparison.OrdinalIgnoreCase))
                {
                    files.Add(f);
                }
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Error accessing directory {directory}: {ex.Message}");
            _logger.LogError($"Error accessing directory {directory}: {ex.Message}", ex);
        }
    }

    /// <summary>
    /// Runs the whole pipeline for one scheduler tick. All sources are collected before the
    /// numbering loop, so NumberFile and TotalFiles count every record. ZIPs are built only after
    /// validation has set each record's status.
    /// </summary>
    public async Task PreProcessingFiles(SchedulerOptions schedulerOptions)
    {
        var scanPathInput = schedulerOptions.ScanPathInput;
        var scanPathProcessing = schedulerOptions.ScanPathProcessing;
        var scanPathOutput = schedulerOptions.ScanPathOutput;

        var metafiles = new List<DtoMetadataFile>();
        // One batch id per run is stamped on every record that PreProcessFile builds. It is also
        // passed to the XML en Linea move, so this run's files can be tied together.
        var batchId = Guid.NewGuid();

        var licenseId = _loginUser.SelectedCompany.LicenseId;

        // The property pattern needs both flags to be true. If either is false, the XML en Linea
        // source is skipped entirely.
        if (schedulerOptions is { ExistsXmlEnLinea: true, EnabledScanXmlEnLinea: true })
        {
            if (schedulerOptions.CompaniesXmlEnLinea.Count > 0)
            {
                //Get files from XML en Linea
                var companyFiles = await _xmlEnLineaScanFilesService.GetCompanyFiles(schedulerOptions.CompaniesXmlEnLinea);

                //Validate the company files
                var validCompanyFiles = await _xmlEnLineaScanFilesService.ValidCompanyFilesAsync(companyFiles);

                //Move files from XmlEnLinea to processing
                var companyFilesToProcessing = await _xmlEnLineaScanFilesService.MoveCompanyFilesToProcessing(validCompanyFiles, scanPathProcessing, batchId);
                // A null or empty result adds nothing.
                if (companyFilesToProcessing != null && companyFilesToProcessing.Count > 0)
                {
                    metafiles.AddRange(companyFilesToProcessing);
                }
            }
            else
            {
                _logger.LogInformation("No companies in XML en Linea to scan");
            }
        }

        // These records join the same list, so they are upserted and validated again in this run
        // together with the new files.
        var metafilesOnProcess = await _metadataFileService.GetMetadataFileOnProcessAsync();
        if (metafilesOnProcess != null && metafilesOnProcess.Count > 0)
        {
            metafiles.AddRange(metafilesOnProcess);
        }

        // Announces the waiting state at zero percent before any file is touched. This event
        // carries no metafile.
        await _eventBus.Publish(new ProcessingFileEvent(null, "En espera"),
            new ProcessingFileEventArgs(ProcessingFileStatus.OnWait, 0, string.Empty, string.Empty));

        var scanPathErroneos = Path.Combine(scanPathProcessing, "Erroneos");
        if (!Directory.Exists(scanPathErroneos))
        {
            Directory.CreateDirectory(scanPathErroneos);
        }

        // The output Erroneos folder must exist before the scan. PreProcessFile moves unsupported
        // files into it, and each ZIP's ErroneoFullPath points into it.
        var erroneosOutput = Path.Combine(scanPathOutput, "Erroneos");
        if (!Directory.Exists(erroneosOutput))
        {
            Directory.CreateDirectory(erroneosOutput);
        }

        var localFilesPath = new List<string>();
        // Fills the list recursively with .xml and .zip paths only.
        GetFiles(scanPathInput, localFilesPath);
        var localFiles = localFilesPath.Select(f => new FileInfo(f)).ToArray();

        foreach (var file in localFiles)
        {
            // One input file can yield several records, one for each entry extracted from a ZIP. A
            // ZIP that opens and extracts without error gets no record of its own.
            metafiles.AddRange(await PreProcessFile(file, scanPathProcessing, scanPathOutput, batchId));
        }

        var numberFile = 1;
        var totalFiles = metafiles.Count;

        foreach (var metafile in metafiles)
        {
            _logger.LogInformation("Preprocessing file {MetafileName}", metafile.Name);

            metafile.NumberFile = numberFile;
            metafile.TotalFiles = totalFiles;

            var ok = await _metadataFileService.UpsertMetadataFileAsync(metafile);

            // Progress is the one-based position over the total, as a decimal percent: file 3 of 8
            // gives 37.5. The loop body runs only when totalFiles is at least 1, so the division
            // never divides by zero.
            var percentage = ((decimal)numberFile * 100) / totalFiles;
            await _eventBus.Publish(new ProcessingFileEvent(metafile, $"Preprocessing file {metafile.Name}"),
                new ProcessingFileEventArgs(ProcessingFileStatus.Preprocessing, percentage, string.Empty, string.Empty));

            // Validation runs only when the upsert reports success. A failed upsert still counts
            // toward numbering and progress.
            if (ok)
            {
                _logger.LogInformation("File {MetafileName} upserted", metafile.Name);
                await _validationFileService.ValidateFileWithoutUploadAsync(metafile);

                // Validation can set the status to Error. The processing copy is then moved to its
                // error path, replacing any file of that name already there.
                if (metafile.Status == FileStatus.Error)
                {
                    //Mover archivo erroneo a carpeta de erroneos
                    File.Move(metafile.ProcessingPath, metafile.ErrorFinalPath, true);
                }
            }

            numberFile++;
        }

        // Generar ZIPs después del procesamiento
        var zipFiles = await GenerateGroupedZipsAsync(metafiles, scanPathOutput, erroneosOutput, _logger);
        
        _logger.LogInformation($"Generated {zipFiles.Count} ZIP files for upload");

        // Subir archivos ZIP a la API
        try
        {
            // A failure here is logged and not rethrown, so an upload error does not reach the
            // scheduler job.
            await _uploadZipService.UploadZipFilesAsync(zipFiles);
            _logger.LogInformation("ZIP files upload completed successfully");
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Error uploading ZIP files");
        }
    }

    /// <summary>
    /// Builds archives only from records left Ready after validation. It makes one group per
    /// combination of license, tenant and file type, so each archive holds one kind of file for one
    /// tenant. Each archive gets a new GUID name in the output folder. Index counts upward from 1
    /// across all groups.
    /// </summary>
    private async Task<List<DtoZipMetadata>> GenerateGroupedZipsAsync(
        List<DtoMetadataFile> metafiles,
        string scanPathOutput,
        string erroneosOutput,
        ILogger logger = null)
    {
        var zipMetadataList = new List<DtoZipMetadata>();
        var metafilesReady = metafiles
            .Where(m => m.Status == FileStatus.Ready)
            .ToList();
        
        var groupedFiles = metafilesReady
            .GroupBy(m => new { m.LicenseId, m.TenantId, m.FileType })
            .ToList();

        var indexZip = 1;

        foreach (var group in groupedFiles)
        {
            const int MAX_FILES_PER_ZIP = 1000;
            var filesInGroup = group.ToList();
            // The decimal division keeps the fraction so that Ceiling rounds up. For example,
            // 2,500 files give 2.5, which means 3 archives holding 1000, 1000 and 500 files.
            // GroupBy yields no empty groups, so each group gets at least one archive.
            var numberOfZips = (int)Math.Ceiling(filesInGroup.Count / (decimal)MAX_FILES_PER_ZIP);

            for (var zipIndex = 0; zipIndex < numberOfZips; zipIndex++)
            {
                var filesForThisZip = filesInGroup
                    .Skip(zipIndex * MAX_FILES_PER_ZIP)
                    .Take(MAX_FILES_PER_ZIP)
                    .ToList();

                var zipFileName = $"{Guid.NewGuid()}.zip";
                var zipFullPath = Path.Combine(scanPathOutput, zipFileName);

                // Disposing the archive before the stream writes the ZIP's central directory. The
                // file on disk is therefore complete before its metadata object is built.
                using (var zipStream = new FileStream(zipFullPath, FileMode.Create))
                using (var archive = new ZipArchive(zipStream, ZipArchiveMode.Create))
                {
                    foreach (var file in filesForThisZip)
                    {
                        if (File.Exists(file.ProcessingPath))
                        {
                            // The entry name is the record's Name, so the archive has no folders.
                            archive.CreateEntryFromFile(file.ProcessingPath, file.Name);
                        }

                        // ZipName is set even when the processing file is missing and no entry was
                        // written.
                        file.ZipName = zipFileName;
                    }
                }

                var zipFile = new DtoZipMetadata
                {
                    Index = indexZip++,
                    ZipFileName = zipFileName,
                    ZipFullPath = zipFullPath,
                    ErroneoFullPath = Path.Combine(erroneosOutput, zipFileName),
                    LicenseId = group.Key.LicenseId,
                    TenantId = group.Key.TenantId,
                    FileType = group.Key.FileType,
                    Files = filesForThisZip
                };

                zipMetadataList.Add(zipFile);
                logger?.LogInformation("ZIP generado: {ZipName}, Archivos: {Count}",
                    zipFileName, filesForThisZip.Count);
            }
        }

        return zipMetadataList;
    }

    /// <summary>
    /// Turns one file into metadata records. An XML is moved to the processing folder and marked
    /// Valid. A ZIP is extracted to a temp folder and moved to the output folder. Each extracted
    /// XML then comes back through this method with the ZIP's name as zipName, while any other
    /// entry becomes an Error record. A file with any other extension is moved to the output
    /// Erroneos folder and recorded as Error.
    /// </summary>
    private async Task<List<DtoMetadataFile>> PreProcessFile(FileInfo file, string scanPathProcessing, string scanPathOuput,
     Guid batchId, string zipName = "")
    {
        var fileList = new List<DtoMetadataFile>();
        var newName = file.Name;
        // The hash is taken while the file is still at its original location, before any move.
        var hash = await file.GetHashNameAsync();

        // Tenant and license come from the logged-in user's selected company, so every record
        // built here belongs to that company.
        var tenantId = _loginUser.SelectedCompany.Rfc;
        var licenseId = _loginUser.SelectedCompany.LicenseId;

        var scanPathProcessingFile = Path.Combine(scanPathProcessing, newName);
        var scanPathFinalFile = Path.Combine(scanPathOuput, file.Name);
        var scanPathErrorFile = Path.Combine(scanPathOuput, "Erroneos", file.Name);

        // A new index is made on each call. Error records for non-XML ZIP entries reuse this
        // builder, so they carry the ZIP's index.
        var index = Guid.NewGuid().ToString();

        var dtoBuilder = DtoMetadataFileBuilder.NewBuilder()
            .WithHash(hash)
            .WithIndex(index)
            .WithTenantId(tenantId)
            .WithLicenseId(licenseId)
            .WithName(file.Name)
            .WithZipName(zipName)
            .WithProcessingPath(scanPathProcessingFile)
            .WithFinalPath(scanPathFinalFile)
            .WithErrorFinalPath(scanPathErrorFile)
            .WithCreateAt(DateTime.Now)
            .WithBatchId(batchId);

        //Valid is XML
        if (string.Equals(file.Extension, ".xml", StringComparison.OrdinalIgnoreCase))
        {
            try
            {
                // Without the overwrite flag, File.Move throws when a file of the same name is
                // already in the processing folder. The catch then records an Error that points at
                // the original path.
                File.Move(file.FullName, scanPathProcessingFile);

                var dto = dtoBuilder.WithStatus(FileStatus.Valid)
                    .Build();
                fileList.Add(dto);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex.Message);
                var dtoWithError = dtoBuilder.WithProcessingPath(file.FullName)
                    .WithStatus(FileStatus.Error)
                    .Build();
                fileList.Add(dtoWithError);
            }
        }
        //Valid is ZIP
        else if (string.Equals(file.Extension, ".zip", StringComparison.OrdinalIgnoreCase))
        {
            var zipFiles = new List<string>();
            try
            {
            using (Stream zipToOpen = File.Open(file.FullName, FileMode.Open))
            {
                // The temp folder is named after the ZIP with the extension text and commas
                // removed; for example, in,box.zip becomes inbox under the system temp path.
                var pathZipTemp = Path.Combine(Path.GetTempPath(), file.Name.Replace(file.Extension, string.Empty).Replace(",", string.Empty));
                if (!Directory.Exists(pathZipTemp))
                {
                    Directory.CreateDirectory(pathZipTemp);
                }

                using (ZipArchive archive = new ZipArchive(zipToOpen))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        // Entries whose full name ends in a slash are directory entries and
                        // produce no file.
                        if (!entry.FullName.EndsWith("/"))
                        {
                            // Only entry.Name is used, so files from folders inside the archive
                            // are written flat into the temp folder.
                            string extractedFilePath = Path.GetFullPath(Path.Combine(pathZipTemp, entry.Name));

                            //Valid de path
                            string? validatedFileName = Path.GetFileName(extractedFilePath);
                            if (validatedFileName!.Length > 0)
                            {
                                using (var fileStream =
                                       new FileStream(extractedFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
                                using (Stream entryStream = entry.Open())
                                {
                                    entryStream.CopyTo(fileStream);
                                }

                                zipFiles.Add(extractedFilePath);
                            }
                        }
                    }
                }
            }
            }
            catch (Exception ex)
            {
                // Any failure while opening or extracting returns a single Error record at the
                // original path. The ZIP stays in the input folder, and no extracted entry is
                // processed.
                _logger.LogError(ex, "File " + file.Name + " is not valid ZIP file");
                var dtoZipError = dtoBuilder
                    .WithProcessingPath(file.FullName)
                    .WithStatus(FileStatus.Error)
                    .WithErrorMessage("File " + file.Name + " is not valid ZIP file")
                    .Build();
                fileList.Add(dtoZipError);
                return fileList;
            }

            // Deleting first lets the move go through when a ZIP of the same name is already in
            // the output folder.
            if (File.Exists(scanPathFinalFile))
            {
                File.Delete(scanPathFinalFile);
            }

            File.Move(file.FullName, scanPathFinalFile);

            foreach (var fileInfo in zipFiles)
            {
                var fileZipInfo = new FileInfo(fileInfo);
                if (string.Equals(Path.GetExtension(fileInfo), ".xml", StringComparison.OrdinalIgnoreCase))
                {
                    _logger.LogInformation("Preprocessing file " + fileZipInfo.Name + " from ZIP " + file.Name);
                    // Only extracted XML paths come back here, and their ZIP branch is never
                    // entered. Recursion therefore stops after one level, and a ZIP inside a ZIP
                    // becomes an Error record.
                    var preprocessFiles =
                        await PreProcessFile(fileZipInfo, scanPathProcessing, scanPathOuput, batchId, file.Name);
                    fileList.AddRange(preprocessFiles);
                }
                else
                {
                    _logger.LogError("File " + fileZipInfo.Name + " is not valid XML file in ZIP " + file.Name);

                    // The ZIP's builder is reused with this entry's hash, name, temp path and
                    // error path. The record therefore points at the extracted temp file.
                    var dto = dtoBuilder
                        .WithHash(await fileZipInfo.GetHashNameAsync())
                        .WithName(fileZipInfo.Name)
                        .WithProcessingPath(fileZipInfo.FullName)
                        .WithErrorFinalPath(Path.Combine(scanPathOuput, "Erroneos", fileZipInfo.Name))
                        .WithZipName(file.Name)
                        .WithStatus(FileStatus.Error)
                        .WithErrorMessage("File " + fileZipInfo.Name + " is not valid XML file in ZIP " + file.Name)
                        .Build();

                    fileList.Add(dto);
                }
            }
        }
        //file is not valid
        else
        {
            //move file to Erroneos folder
            file.MoveTo(scanPathErrorFile);

            _logger.LogError("File " + file.Name + " is not valid XML or ZIP file");
            //Generate DtoMetadataFile
            var dtoError = dtoBuilder
                .WithProcessingPath(string.Empty)
                .WithStatus(FileStatus.Error)
                .WithErrorMessage("File " + file.Name + " is not valid XML or ZIP file")
                .WithFinalPath(string.Empty)
                .WithStatus(FileStatus.Error)
                .Build();

            fileList.Add(dtoError);
        }

        return fileList;
    }
}

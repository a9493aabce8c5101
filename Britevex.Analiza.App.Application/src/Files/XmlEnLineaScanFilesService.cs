/*
 * Gathers XML and ZIP files from the download folder of each selected company the logged-in user
 * can access. It drops empty files and files whose hash already exists in the integration-file
 * repository, then copies the remaining files into a processing or pending folder. The copy to the
 * processing folder also produces metadata records marked Pendiente and tied to a batch id. The
 * DTOs returned by GetCompanyFiles are the input of the other public methods. Every step publishes
 * Preprocessing progress events and logs per-file failures without stopping the loop.
 */
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Abstractions.Data;
using Microsoft.Extensions.Logging;
using System.Threading.Tasks;
using Britevex.Analiza.App.Domain.Config;
using Britevex.Analiza.App.Domain.Dtos;
using Britevex.Analiza.App.Domain.Abstractions.Files;
using Britevex.Analiza.App.Domain.Entities;
using Britevex.Analiza.App.Application.Extensions;
using Britevex.GarbeDor.EvtBus.Abstractions;
using Britevex.Analiza.App.Application.Events;
using Britevex.Analiza.App.Domain.Enumerations;
using static System.Net.Mime.MediaTypeNames;

namespace Britevex.Analiza.App.Application.Files
{
    public class XmlEnLineaScanFilesService : IXmlEnLineaScanFilesService
    {
        private readonly IUnitOfWorkAnaliza _unitOfWorkAnaliza;
        private readonly ILoginUser _loginUser;
        private readonly IEventBus _eventBus;

        private readonly ILogger<XmlEnLineaScanFilesService> _logger;

        private readonly IFileOperationsService _fileOperationsService;

        /// <summary>
        /// Both extensions are matched case-insensitively, so ".XML" and ".Zip" are collected too.
        /// </summary>
        private const string XML_EXTENSION = ".xml";
        private const string ZIP_EXTENSION = ".zip";

        public XmlEnLineaScanFilesService(ILogger<XmlEnLineaScanFilesService> logger,
                    IUnitOfWorkAnaliza unitOfWorkAnaliza,
                    ILoginUser loginUser,
                    IFileOperationsService fileOperationsService,
                    IEventBus eventBus)
        {
            _unitOfWorkAnaliza = unitOfWorkAnaliza;
            _loginUser = loginUser;
            _eventBus = eventBus;

            _logger = logger;

            _fileOperationsService = fileOperationsService;
        }

        /// <summary>
        /// Recursive depth-first walk that appends into the shared list. A subdirectory's files are
        /// added before the files of its parent. An exception only abandons the directory where it
        /// happened: its caller catches nothing, so it goes on, and files already added stay in the
        /// list.
        /// </summary>
        private void GetFiles(string directory, List<string> files)
        {
            try
            {
                foreach (var subDirectory in Directory.GetDirectories(directory))
                {
                    GetFiles(subDirectory, files);
                }

                foreach (var file in Directory.GetFiles(directory))
                {
                    if (file.EndsWith(XML_EXTENSION, StringComparison.OrdinalIgnoreCase))
                    {
                        files.Add(file);
                    }
                    else if (file.EndsWith(ZIP_EXTENSION, StringComparison.OrdinalIgnoreCase))
                    {
                        files.Add(file);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError($"Error accessing directory {directory}: {ex.Message}", ex);
            }
        }

        /// <summary>
        /// Returns an empty list when no company is selected and null when any exception escapes,
        /// so callers must tell those two cases apart. Companies the user cannot access are
        /// reported through an event and skipped.
        /// </summary>
        public async Task<List<DtoCompanyXmlEnLinea>?> GetCompanyFiles(CompaniesXmlEnLinea companiesXml)
        {
            try
            {
                var dtoCompaniesXml = new List<DtoCompanyXmlEnLinea>();

                var selectedCompanies = companiesXml.Where(c => c.IsSelected).ToList();
                int totalCompanies = selectedCompanies.Count;
                int index = 0;

                foreach (CompanyXmlEnLinea companyXml in selectedCompanies)
                {
                    index++;
                    // index is incremented first, so the last company reaches 100. With 3
                    // companies, truncation gives 33, 66 and 100. totalCompanies cannot be zero
                    // inside the loop.
                    int percentage = (int)((decimal)index / (decimal)totalCompanies * 100);

                    var (hasAccess, dbCompany) = UserHasAccessToCompany(companyXml.RFC);

                    if (!hasAccess)
                    {
                        await _eventBus.Publish(new ProcessingFileEvent(null, $"La empresa {companyXml.RFC} NO ES VÁLIDA para escaneo, no se encuentra en la lista de empresas de BriteVex Anticipa."),
                              new ProcessingFileEventArgs(
                              ProcessingFileStatus.Preprocessing,
                              percentage,
                              $"La empresa {companyXml.RFC} NO ES VÁLIDA para escaneo, no se encuentra en la lista de empresas de BriteVex Anticipa.",
                              companyXml.RutaDescargados)
                          );

                        _logger.LogWarning($"La empresa {companyXml.RFC} NO ES VÁLIDA para escaneo, no se encuentra en la lista de empresas de BriteVex Anticipa.");
                        continue;
                    }
                    else
                    {
                        _logger.LogInformation($"La empresa {companyXml.RFC} ES VÁLIDA para escaneo se encuentra en la lista de empresas de BriteVex Anticipa.");
                    }

                    var companyFiles = new List<string>();
                    // GetFiles logs and swallows errors, so a missing folder still adds the
                    // company, but with an empty file list.
                    GetFiles(companyXml.RutaDescargados, companyFiles);

                    dtoCompaniesXml.Add(new DtoCompanyXmlEnLinea
                    {
                        RFC = companyXml.RFC,
                        LicenseId = dbCompany.LicenseId,
                        RutaDescargados = companyXml.RutaDescargados,
                        Files = companyFiles
                    });

                    await _eventBus.Publish(new ProcessingFileEvent(null, $"Escaneando archivos de la empresa {companyXml.RFC}"),
                        new ProcessingFileEventArgs(
                            ProcessingFileStatus.Preprocessing,
                            percentage,
                            $"Escaneando archivos de la empresa {companyXml.RFC}",
                            companyXml.RutaDescargados)
                    );
                }

                return dtoCompaniesXml;
            }
            catch (Exception ex)
            {
                string message = $"Error al obtener los archivos de la empresa desde Xml en Linea: {ex.Message}";
                _logger.LogError(message, ex);
                return null;
            }
        }


        /// <summary>
        /// Company is null only when access is denied. Otherwise an owned entry is returned when
        /// one exists, else the first non-owned one. The Rfc comparison is ordinal and
        /// case-sensitive.
        /// </summary>
        private (bool HasAccess, DtoCompany? Company) UserHasAccessToCompany(string rfc)
        {
            var companies = _loginUser.Companies;

            bool hasAccess = companies.Any(c => c.Rfc == rfc);
            DtoCompany? ownerCompany = null;

            if (hasAccess)
            {
                ownerCompany = companies.Where(c => c.Rfc == rfc && c.IsOwner)?.FirstOrDefault();

                ownerCompany ??= companies.Where(c => c.Rfc == rfc && !c.IsOwner)?.FirstOrDefault();
            }

            return (hasAccess, ownerCompany);

        }

        /// <summary>
        /// Reads the source once as text to return it and again as bytes to copy it. The
        /// destination directory is created if needed, and an existing file at the destination is
        /// overwritten. Both timestamps are reset to now, so the copy does not keep the source's
        /// dates.
        /// </summary>
        private static async Task<string> ProcessFileAsync(string sourcePath, string destinationPath)
        {
            string fileContent = await File.ReadAllTextAsync(sourcePath);

            string directoryPath = Path.GetDirectoryName(destinationPath)!;
            if (!Directory.Exists(directoryPath))
                Directory.CreateDirectory(directoryPath);

            await File.WriteAllBytesAsync(destinationPath, await File.ReadAllBytesAsync(sourcePath));

            File.SetCreationTime(destinationPath, DateTime.Now);
            File.SetLastWriteTime(destinationPath, DateTime.Now);

            return fileContent;
        }

        /// <summary>
        /// Every company's files land flat in scanPathProcessing under their own file name, so a
        /// later file with the same name replaces the earlier copy. A file that throws is logged
        /// and gets no metadata record.
        /// </summary>
        public async Task<List<DtoMetadataFile>> MoveCompanyFilesToProcessing(List<DtoCompanyXmlEnLinea> dtoCompanies, string scanPathProcessing, Guid batchId)
        {
            var metadataFiles = new List<DtoMetadataFile>();

            foreach (var company in dtoCompanies)
            {
                int totalFiles = company.Files.Count();
                int index = 0;
                foreach (var file in company.Files)
                {
                    try
                    {
                        var fileInfo = new FileInfo(file);
                        // zipName stays empty for XML files and holds the file's own name only for
                        // ZIP files.
                        string zipName = "";
                        if (string.Equals(fileInfo.Extension, ZIP_EXTENSION, StringComparison.OrdinalIgnoreCase))
                        {
                            zipName = fileInfo.Name;
                        }

                        string fileName = Path.GetFileName(file);
                        string destinationPath = Path.Combine(scanPathProcessing, fileName);

                        string fileContent = await ProcessFileAsync(file, destinationPath);

                        // The hash is computed from the source file, not the copy. FinalPath
                        // equals the processing path, and ErrorFinalPath points to an Erroneos
                        // subfolder of it.
                        var metadataFile = DtoMetadataFileBuilder
                            .NewBuilder()
                            .WithHash(await fileInfo.GetHashNameAsync())
                            .WithIndex(Guid.NewGuid().ToString())
                            .WithTenantId(company.RFC)
                            .WithLicenseId(company.LicenseId)
                            .WithName(fileName)
                            .WithZipName(zipName)
                            .WithProcessingPath(destinationPath)
                            .WithErrorFinalPath(Path.Combine(scanPathProcessing, "Erroneos", fileName))
                            .WithFinalPath(Path.Combine(scanPathProcessing, fileName))
                            .WithCreateAt(DateTime.Now)
                            .WithStatus(FileStatus.Pendiente)
                            .WithBatchId(batchId)
                            .Build();

                        metadataFiles.Add(metadataFile);

                        // Computed before index is incremented, so the first file reports 0 and
                        // the last never reaches 100; with 4 files the values are 0, 25, 50 and
                        // 75. index advances only on success, so a failed file does not move the
                        // percentage.
                        var percentage = (int)(((decimal)index / (decimal)totalFiles) * 100);

                        await _eventBus.Publish(new ProcessingFileEvent(null, $"Procesando archivo {fileName} a la carpeta de procesados"),
                             new ProcessingFileEventArgs(
                             ProcessingFileStatus.Preprocessing,
                             percentage,
                             company.RFC,
                             $"Procesando {fileName} a procesados"));


                        _logger.LogInformation("Archivo {FileName} procesado exitosamente a procesados para {CompanyRfc}", fileName, company.RFC);

                        index++;
                    }
                    catch (IOException ioEx)
                    {
                        _logger.LogError(ioEx, "Error de E/S al procesar archivo {FilePath}: {ErrorMessage}", file, ioEx.Message);
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError(ex, "Error al procesar archivo {FilePath}: {ErrorMessage}", file, ex.Message);
                    }
                }
            }
            return metadataFiles;
        }


        /// <summary>
        /// Copies files the same way as MoveCompanyFilesToProcessing but builds no metadata, and
        /// only the copy's content is discarded.
        /// </summary>
        public async Task MoveCompanyFilesToPending(List<DtoCompanyXmlEnLinea> dtoCompanies, string ScanPathInput)
        {
            foreach (var company in dtoCompanies)
            {
                int totalFiles = company.Files.Count();
                int index = 0;
                foreach (var file in company.Files)
                {
                    try
                    {
                        string fileName = Path.GetFileName(file);
                        string destinationPath = Path.Combine(ScanPathInput, fileName);

                        await ProcessFileAsync(file, destinationPath);

                        // As in the processing move, progress is taken before the increment: 2
                        // files report 0 and 50.
                        var percentage = (int)(((decimal)index / (decimal)totalFiles) * 100);

                        await _eventBus.Publish(new ProcessingFileEvent(null, 
                            $"Procesando archivo {fileName} a la carpeta de pendientes"),
                             new ProcessingFileEventArgs(
                             ProcessingFileStatus.Preprocessing,
                             percentage,
                             company.RFC,
                             $"Procesando {fileName} a pendientes"));

                        _logger.LogInformation("Archivo {FileName} procesado exitosamente a pendientes para {CompanyRfc}", fileName, company.RFC);

                        index++;
                    }
                    catch (IOException ioEx)
                    {
                        _logger.LogError(ioEx, "Error de E/S al procesar archivo {FilePath}: {ErrorMessage}", file, ioEx.Message);
                    }
                    catch (Exception ex)
                    {
                        _logger.LogError(ex, "Error al procesar archivo {FilePath}: {ErrorMessage}", file, ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Filters each company's file list in place and returns the same list instance. A file
        /// with zero length is dropped without an event. A file whose hash is already stored is
        /// also dropped. Any other file is registered as a new IntegrationFile through AddEntity,
        /// and this code does not save the unit of work.
        /// </summary>
        public async Task<List<DtoCompanyXmlEnLinea>> ValidCompanyFilesAsync(List<DtoCompanyXmlEnLinea> dtoCompanies)
        {
            foreach (var company in dtoCompanies)
            {
                // Removals are collected and applied after the loop, so the file collection is not
                // changed while it is being enumerated.
                var filesToRemove = new List<string>();

                int totalFiles = company.Files.Count();
                int index = 0;

                foreach (var file in company.Files)
                {
                    var fileInfo = new FileInfo(file);

                    // Empty files skip hashing and the repository lookup. The index is still
                    // advanced so later percentages stay aligned with the file position.
                    if (fileInfo.Length == 0)
                    {
                        filesToRemove.Add(file);
                        index++;
                        continue;
                    }

                    var hashName = await fileInfo.GetHashNameAsync();

                    if ((await _unitOfWorkAnaliza.IntegrationFileRepository.GetAsync(f => f.Hash == hashName)).FirstOrDefault() is not null)
                    {
                        filesToRemove.Add(file);
                    }
                    else
                    {
                        _unitOfWorkAnaliza.IntegrationFileRepository.AddEntity(new IntegrationFile
                        {
                            Hash = hashName,
                            Name = fileInfo.Name,
                            InitialPath = fileInfo.FullName,
                            TenantId = company.RFC,
                            LicenseId = company.LicenseId
                        });
                    }

                    index++;
                    // Here index is incremented first, so with 4 files the events report 25, 50,
                    // 75 and 100.
                    var percentage = (int)((decimal)index / (decimal)totalFiles * 100);

                    await _eventBus.Publish(new ProcessingFileEvent(null, $"Verificando si el archivo {file} ya fue procesado previamente"),
                    new ProcessingFileEventArgs(
                        ProcessingFileStatus.Preprocessing,
                        percentage,
                        company.RFC ?? "",
                        $"Verificando si el archivo {Path.GetFileName(file)} ya fue procesado previamente"));

                    _logger.LogInformation("{CompanyRfc} {Message}", company.RFC ?? "", $"Verificando si el archivo {Path.GetFileName(file)} fue procesado previamente");
                }

                // Each removed file is logged as already processed, including the empty ones.
                foreach (var file in filesToRemove)
                {
                    company.Files.Remove(file);
                    _logger.LogInformation("{CompanyRfc} {Message}", company.RFC ?? "", $"El archivo {Path.GetFileName(file)} ya fue procesado.");
                }
            }

            return dtoCompanies;
        }

    }
}

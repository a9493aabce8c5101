/*
 * Validates one uploaded file's metadata record and records the outcome. A document-level check
 * supplies the file's content and type, a validator chosen by that type supplies the tenant, and
 * the tenant is then matched against the logged-in user's companies, with an admin check. The
 * resulting message sets the status to Validado or Erroneo, the record is upserted, and a
 * Processing event at 100 percent is published. ValidateFileAsync then enqueues the upload job and
 * an end-processing job that receives the upload job's id, while ValidateFileWithoutUploadAsync
 * stops after the event.
 */
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Abstractions.Validations;
using Britevex.Analiza.App.Domain.Dtos;
using Britevex.Analiza.App.Domain.Entities;
using Britevex.GarbeDor.EvtBus.Abstractions;
using Britevex.Analiza.App.Application.Events;
using Microsoft.Extensions.Logging;
using Britevex.Analiza.App.Domain.Enumerations;
using Hangfire;
using System.Linq.Expressions;
using GraphQL.Client.Http;

namespace Britevex.Analiza.App.Application.Files
{
    public class ValidationFileService: IValidationFileService
    {
        readonly IUploadFileService _uploadFileService;
        readonly IMetadataFileService _metadataFileService;
        readonly IEndProcessingFileService _endProcessingFileService;
        readonly IDocumentValidation _documentValidation;
        readonly ICFDIValidation _cfdiValidation;
        readonly IAnexo24Validation _anexo24Validation;
        readonly IEventBus _eventBus;
        readonly ILoginUser _loginUser;
        private readonly ILogger<ValidationFileService> _logger;

        public ValidationFileService(IUploadFileService uploadFileService,
                                     IMetadataFileService metadataFileService,
                                     IEndProcessingFileService endProcessingFileService,
                                     IDocumentValidation documentValidation,
                                     ICFDIValidation cfdiValidation,
                                     IAnexo24Validation anexo24Validation,
                                     IEventBus eventBus,
                                     ILoginUser loginUser,
                                     ILogger<ValidationFileService> logger)
        {
            _uploadFileService = uploadFileService;
            _metadataFileService = metadataFileService;
            _endProcessingFileService = endProcessingFileService;
            _documentValidation = documentValidation;
            _cfdiValidation = cfdiValidation;
            _anexo24Validation = anexo24Validation;
            _eventBus = eventBus;
            _loginUser = loginUser;
            _logger = logger;
        }

        public void EnqueueValidation(DtoMetadataFile metafile)
        {
            // Hangfire stores the call together with its serialized argument, so the background
            // job works on a deserialized copy of metafile rather than this instance.
            BackgroundJob.Enqueue(() => ValidateFileAsync(metafile));
        }

        public async Task ValidateFileAsync(DtoMetadataFile metafile)
        {
            // ValidationAt and EndAt bracket the validation run. ExecuteValidations returns an
            // empty string on success or the first failing message.
            metafile.ValidationAt = DateTime.Now;
            metafile.ErrorMessage = ExecuteValidations(metafile);
            metafile.EndAt = DateTime.Now;

            if (metafile.IsValid)
            {
                metafile.Status = FileStatus.Validado;
                _logger.LogInformation("Validation File {MetafileName} IsValid={MetaFileValid} Status={MetafileStatus}",
                                            metafile.Name,
                                            metafile.IsValid,
                                            metafile.Status);
            }
            else 
            {
                metafile.Status = FileStatus.Erroneo;
                _logger.LogError("Validation File {MetafileName} IsValid={MetaFileValid} ErrorMessage={MetaFileError}  Status={MetafileStatus}",
                                            metafile.Name,
                                            metafile.IsValid,
                                            metafile.ErrorMessage,
                                            metafile.Status);
            }

            // The record is persisted before the event is published and before the follow-up jobs
            // are enqueued, so those jobs see the final status.
            await _metadataFileService.UpsertMetadataFileAsync(metafile);

            //Garantizamos el cálculo del porcentaje del evento
            await _eventBus.Publish(new ProcessingFileEvent(metafile,
                          $"On Validation file {metafile.Name}"),
                          new ProcessingFileEventArgs
                          (
                              ProcessingFileStatus.Processing,
                              100,
                              $"On Validation file {metafile.Name}",
                               string.Empty
                           )
                       );

            // Upload and end processing are enqueued whether the file ended as Validado or
            // Erroneo. The upload job id is needed by EnqueueEndProcessing, so the upload must be
            // enqueued first.
            string JobIdUploadFile = _uploadFileService.EnqueueUploadFile(metafile);
            _endProcessingFileService.EnqueueEndProcessing(JobIdUploadFile, metafile);
        }

        /// <summary>
        /// Same steps as ValidateFileAsync, but it enqueues neither the upload job nor the
        /// end-processing job.
        /// </summary>
        public async Task ValidateFileWithoutUploadAsync(DtoMetadataFile metafile)
        {
            metafile.ValidationAt = DateTime.Now;
            metafile.ErrorMessage = ExecuteValidations(metafile);
            metafile.EndAt = DateTime.Now;

            if (metafile.IsValid)
            {
                metafile.Status = FileStatus.Validado;
                _logger.LogInformation("Validation File {MetafileName} IsValid={MetaFileValid} Status={MetafileStatus}",
                                            metafile.Name,
                                            metafile.IsValid,
                                            metafile.Status);
            }
            else
            {
                metafile.Status = FileStatus.Erroneo;
                _logger.LogError("Validation File {MetafileName} IsValid={MetaFileValid} ErrorMessage={MetaFileError}  Status={MetafileStatus}",
                                            metafile.Name,
                                            metafile.IsValid,
                                            metafile.ErrorMessage,
                                            metafile.Status);
            }

            await _metadataFileService.UpsertMetadataFileAsync(metafile);

            //Garantizamos el cálculo del porcentaje del evento [OMIT UPLOAD FILE]
            await _eventBus.Publish(new ProcessingFileEvent(metafile,
                          $"On Validation file {metafile.Name}"),
                          new ProcessingFileEventArgs
                          (
                              ProcessingFileStatus.Processing,
                              100,
                              $"On Validation file {metafile.Name}",
                               string.Empty
                           )
                       );
        }

        /// <summary>
        /// Besides returning the error text, this fills FileContent, FileType, TenantId and, when a
        /// company matches, LicenseId on the metafile, so callers see these even on failure. The
        /// first check that fails decides the message.
        /// </summary>
        string ExecuteValidations(DtoMetadataFile metafile)
        {
            var result = _documentValidation.ExecuteValidations(metafile);

            if (!result.IsValid)
            {
                return result.Message;
            }
            // Item1 is the content and Item2 the type name, parsed case-insensitively; Enum.Parse
            // throws if the name is not a FileType member.
            metafile.FileContent = result.Result.Item1;
            metafile.FileType = Enum.Parse<FileType>( result.Result.Item2, true);

            var res = GetValidator(metafile.FileType).ExecuteValidations(metafile, _loginUser.Companies);

            // TenantId is overwritten with the validator's result even when that validator
            // reported a failure.
            metafile.TenantId = res.Result;

            // The company lookup runs only for a valid result with a non-empty tenant. A valid
            // result with an empty tenant falls through and returns an empty string.
            if (res.IsValid && !string.IsNullOrEmpty(metafile.TenantId))
            {
                // A company the user owns is preferred over a non-owned entry with the same Rfc.
                var company = _loginUser.Companies.FirstOrDefault(c => c.Rfc == metafile.TenantId && c.IsOwner) ??
                              _loginUser.Companies.FirstOrDefault(c => c.Rfc == metafile.TenantId && !c.IsOwner);

                if (company != null)
                {
                    // LicenseId is assigned before the admin check, so it stays on the metafile
                    // even when the user is rejected.
                    metafile.LicenseId = company.LicenseId;

                    if (!company.UserIsAdmin())
                    {
                        return $"El usuario no tiene permisos para cargar archivos de {company.Rfc}";
                    }
                }
                else
                {
                    return $"No se encontró la empresa {metafile.TenantId} en la lista de empresas del usuario de BriteVex Anticipa";
                }
            }


            if (!res.IsValid)
            {
                return res.Message;
            }

            return string.Empty;
        }

        /// <summary>
        /// Any FileType other than Anexo24, including XML, is handled by the CFDI validator.
        /// </summary>
        ISATDocumentValidation GetValidator(FileType fileType) => fileType switch
        {
            FileType.XML => _cfdiValidation,
            FileType.Anexo24 => _anexo24Validation,
            _ => _cfdiValidation
        };

    }
}

/*
 * Sends single CFDI or Anexo24 XML files to the analysis API as multipart uploads, either directly
 * or through a delayed Hangfire job. EnqueueUploadFile schedules UploadFileAsync for a later
 * moment that grows with the file's number. UploadFileAsync builds the request with
 * CreateMultipartContent and posts it through the client method that matches the file type. It
 * then records the outcome on the metadata DTO, stores it and publishes a progress event. DTOs
 * that are not in Processing status, or are of another type, pass through unchanged.
 */
using Britevex.Analiza.App.Application.Events;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Dtos;
using Britevex.Analiza.App.Domain.Entities;
using Britevex.Analiza.App.Domain.Enumerations;
using Britevex.GarbeDor.EvtBus.Abstractions;
using Hangfire;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.Net.Http.Headers;

namespace Britevex.Analiza.App.Application.Files
{
    public class UploadFileService : IUploadFileService
    {
        int WAIT_MILLISECONDS = 120;
        private readonly IBritevexAnalizaApiClient _client;
        private readonly IMetadataFileService _metadataFileService;
        private readonly ILogger _logger;
        private readonly IEventBus _eventBus;
        private readonly IEndProcessingFileService _endProcessingFileService;
        private readonly IConfigurationRoot _configurationRoot;

        public UploadFileService(IBritevexAnalizaApiClient client, IMetadataFileService metadataFileService, IEndProcessingFileService endProcessingFileService, ILogger<UploadFileService> logger, IConfigurationRoot configuracionRoot, IEventBus eventBus)
        {
            _client = client;
            _metadataFileService = metadataFileService;
            _logger = logger;
            _eventBus = eventBus;
            _endProcessingFileService = endProcessingFileService;
            _configurationRoot = configuracionRoot;
        }
        public MultipartFormDataContent CreateMultipartContent(string[] fileIndexes, string[] filePaths)
        {
            var multipartContent = new MultipartFormDataContent();

            foreach (var part in fileIndexes)
            {
                // Each index becomes its own form part, and all of them share the field name
                // "fileIndexes", so several indexes appear as a repeated field in the order given.
                multipartContent.Add(new StringContent(part), "fileIndexes");
            }
            foreach (string path in filePaths)
            {
                // The path is checked before its stream is opened; a missing file throws
                // FileNotFoundException and no content is returned.
                if (!File.Exists(path))
                {
                    throw new FileNotFoundException("File not found.", path);
                }
                // The opened stream belongs to the multipart content, so disposing the returned
                // content also closes the files; UploadFileAsync wraps it in using for that
                // reason.
                var fileContent = new StreamContent(File.OpenRead(path));
                fileContent.Headers.ContentType = new MediaTypeHeaderValue("text/xml");
                multipartContent.Add(fileContent, "files", Path.GetFileName(path));
            }
            return multipartContent;
        }
       
        public string EnqueueUploadFile(DtoMetadataFile metafile)
        {
            Random random = new Random(metafile.NumberFile);
            // The delay staggers jobs by file number: with WaitUploadMilliseconds of 100 and
            // NumberFile 7, the job runs 700 ms from now. If the setting is absent it reads as 0,
            // and the job is due immediately.
            int TIME_SPAN_MILLISECONDS = _configurationRoot.GetValue<int>("WaitUploadMilliseconds") * metafile.NumberFile;
            // Hangfire serializes the DTO into the stored job, so UploadFileAsync later works on
            // that deserialized copy rather than on the caller's object.
            var jobId = BackgroundJob.Schedule(() => UploadFileAsync(metafile), DateTime.Now.AddMilliseconds(TIME_SPAN_MILLISECONDS));
            _logger.LogInformation("UploadFile JobId: " + jobId + " - File: " + metafile.Name);
            return jobId;
        }

        public async Task UploadFileAsync(DtoMetadataFile dto)
        {
            if (dto.Status == FileStatus.Processing)
            {
                if (dto.FileType == FileType.Cfdi || dto.FileType == FileType.Anexo24)
                {
                    // Status is set to Error before the request, so it stays Error unless the API
                    // reports success, including when the client returns null.
                    dto.Status = FileStatus.Error;
                    using var content = CreateMultipartContent(new string[] { dto.Index }, new string[] { dto.ProcessingPath });

                    HttpResponseMessage response = null;
                    if (dto.FileType == FileType.Anexo24)
                    {
                        response = await _client.UploadAnexo24Async(dto.TenantId, dto.LicenseId, content);
                    }
                    else if (dto.FileType == FileType.Cfdi)
                    {
                        response = await _client.UploadCfdiAsync(dto.TenantId, dto.LicenseId, content);
                    }

                    if (response != null)
                    {
                        if (response.IsSuccessStatusCode)
                        {
                            dynamic result = JsonConvert.DeserializeObject(await response.Content.ReadAsStringAsync());
                            // A successful reply is read as a JSON array whose first element
                            // carries a boolean success flag; a reply of another shape throws here
                            // and nothing is stored.
                            if ((bool)result[0].success)
                            {
                                dto.Status = FileStatus.Processing;
                            }
                            else
                            {
                                dto.Status = FileStatus.Error;
                                // Line breaks are removed so the stored message stays on a single
                                // line.
                                dto.ErrorMessage = $"UploadFileApi - StatusCode: {response.StatusCode} Reason: {response.ReasonPhrase.Replace("\r\n", "")} Content: {response.Content.ReadAsStringAsync().Result.Replace("\r\n", "")}";
                            }
                            _logger.LogInformation("response: " + response.StatusCode + " - " + response.ReasonPhrase + " - " + response.Content.ReadAsStringAsync().Result);
                        }
                        else
                        {
                            dto.Status = FileStatus.Error;
                            dto.ErrorMessage = $"UploadFileApi - StatusCode: {response.StatusCode} Reason: {response.ReasonPhrase.Replace("\r\n", "")} Content: {response.Content.ReadAsStringAsync().Result.Replace("\r\n", "")}";
                            _logger.LogError("UploadFileApi - StatusCode: " + response.StatusCode + " Reason: " + response.ReasonPhrase + " Content: " + response.Content.ReadAsStringAsync().Result);
                        }
                    }


                    await _metadataFileService.UpsertMetadataFileAsync(dto);
                    // The event is published after the store for every outcome, with progress
                    // fixed at 100 and status Processing.
                    await _eventBus.Publish(new ProcessingFileEvent(dto, "Upload file " + dto.Name), new ProcessingFileEventArgs(ProcessingFileStatus.Processing, 100, "Upload file " + dto.Name, string.Empty));
                }
            }
        }
    }
}

/*
 * Fetches the uploaded-file list from the remote Analiza API, passing tenant, license, paging,
 * search, date, type and sort straight through, and returns the Data list of the JSON body.
 */
namespace Britevex.Analiza.App.Application.Files;

using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Dtos;
using Britevex.Analiza.App.Domain.Models;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

public class FilesUploadedRemoteService : IFilesUploadedService
{
    private readonly IBritevexAnalizaApiClient _analizaApiClient;

    public FilesUploadedRemoteService(IBritevexAnalizaApiClient britevexAnalizaApiClient)
    {
        this._analizaApiClient = britevexAnalizaApiClient;
    }

    public async Task<List<DtoArchivoCargado>> GetFilesAsync(GetCfdiFilesParams @params)
    {
        var response = await this._analizaApiClient.GetCfdiFilesAsync(@params.TenantId, @params.LicenseId, @params.PageIndex, @params.PageSize, @params.Search, @params.CreationDate, @params.DocumentType, @params.Sort);
        // A non-success status code yields an empty list instead of an exception, so an empty
        // result also covers failed calls.
        if (response.IsSuccessStatusCode)
        {
            var respuesta = await response.Content.ReadAsStringAsync();
            // Case-insensitive matching lets camelCase JSON property names bind to the DTO's
            // PascalCase properties.
            var jsonOptions = new JsonSerializerOptions { PropertyNameCaseInsensitive = true };
            var dtoreponse = JsonSerializer.Deserialize<DtoFilesResponse>(respuesta, jsonOptions);

            // A body that is the JSON literal null deserializes to null and is also turned into an
            // empty list.
            if (dtoreponse == null)
            {
                return [];
            }

            return dtoreponse.Data;
        }

        return [];
    }
}

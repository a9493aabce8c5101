/*
 * Contract that returns the CFDI files uploaded to the datalake, filtered by a GetCfdiFilesParams
 * object.
 */
using Britevex.Analiza.App.Domain.Dtos;
using Britevex.Analiza.App.Domain.Models;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Britevex.Analiza.App.Domain.Abstractions;

public interface IFilesUploadedService
{
    /// <summary>
    /// Recupera la lista de archivos CFDI cargados a DataLake
    /// </summary>
    /// <param name="params">datos obligatorios para la consulta</param>
    /// <returns></returns>
    Task<List<DtoArchivoCargado>> GetFilesAsync(GetCfdiFilesParams @params);
}

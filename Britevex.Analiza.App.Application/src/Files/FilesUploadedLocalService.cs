/*
 * Builds the uploaded-file list from locally stored file metadata: each record the repository
 * returns is mapped one-to-one into a DtoArchivoCargado, in the order the repository yields them.
 */
namespace Britevex.Analiza.App.Application.Files;

using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Abstractions.Data;
using Britevex.Analiza.App.Domain.Dtos;
using Britevex.Analiza.App.Domain.Entities;
using Britevex.Analiza.App.Domain.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

public class FilesUploadedLocalService : IFilesUploadedService
{
    private readonly IUnitOfWorkAnaliza _unitOfWork;

    public FilesUploadedLocalService(IUnitOfWorkAnaliza unitOfWorkAnaliza)
    {
        this._unitOfWork = unitOfWorkAnaliza;
    }

    public async Task<List<DtoArchivoCargado>> GetFilesAsync(GetCfdiFilesParams @params)
    {
        // GetAllAsync loads the whole metadata set, and ToList materialises it before the mapping
        // loop.
        var result = (await this._unitOfWork.MetadataFileRepository.GetAllAsync()).ToList();
        List<DtoArchivoCargado> response = new List<DtoArchivoCargado>();

        foreach (var item in result)
        {
            // A non-empty ZipName marks the file as ZIP, otherwise XML (ZipName null gives "XML");
            // Success is true only for FileStatus.Success, while Estatus keeps the exact status
            // name.
            DtoArchivoCargado artchivo = new DtoArchivoCargado
            {
                IdArchivoCargado = item.Index,
                Nombre = item.Name,
                TipoArchivo = item.ProcessingPath,
                EstandarArchivo = String.IsNullOrEmpty(item.ZipName) ? "XML" : "ZIP",
                Tamanio = 0,
                Hash = item.Hash,
                Estatus = item.Status.ToString(),
                FechaAlta = item.CreateAt,
                Success = item.Status == FileStatus.Success,
            };

            response.Add(artchivo);
        }

        return response;
    }
}

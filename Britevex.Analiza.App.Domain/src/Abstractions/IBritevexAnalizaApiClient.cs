using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace Britevex.Analiza.App.Domain.Abstractions;

/// <summary>
/// Interfaz para el cliente de la API de Britevex Analiza
/// </summary>
public interface IBritevexAnalizaApiClient
{
    #region Anexo 24

    /// <summary>
    /// Sube un archivo zip con archivos de Anexo 24
    /// </summary>
    /// <param name="tenantId">Id del Tenant de la licencia</param>
    /// <param name="licenseId">Id de la licencia</param>
    /// <param name="content">Zip para envio</param>
    /// <returns></returns>
    Task<HttpResponseMessage> UploadAnexo24Async(string tenantId, string licenseId, MultipartFormDataContent content);

    /// <summary>
    /// Recupera los archivos de Anexo 24 por pagina
    /// </summary>
    /// <param name="tenantId">Id del Tenant de la licencia</param>
    /// <param name="licenseId">Id de la licencia</param>
    /// <param name="pageIndex">index de página consultada</param>
    /// <param name="pageSize">Tamaño de página</param>
    /// <param name="search">termino de búsqueda</param>
    /// <param name="date">Fecha en formato YYYY-MM-DD</param>
    /// <param name="documentType">tipo de documento a consultar</param>
    /// <param name="sort">campo para ordenar</param>
    /// <returns></returns>
    Task<HttpResponseMessage> GetAnexo24FilesAsync(string tenantId, string licenseId,
        int pageIndex, int pageSize, string search, string date, string documentType, string sort);

    /// <summary>
    /// Descarga un archivo con los metadatos de Anexo 24
    /// </summary>
    /// <param name="tenantId">Id del Tenant de la licencia</param>
    /// <param name="licenseId">Id de la licencia</param>
    /// <param name="fileId">Id del archivo</param>
    /// <returns></returns>
    Task<HttpResponseMessage> GetAnexo24FileByIdAsync(string tenantId, string licenseId, string fileId);
    #endregion

    #region Cfdi

    /// <summary>
    /// Sube archivos de Cfdi
    /// </summary>
    /// <param name="tenantId">Tenant o RFC de empresa</param>
    /// <param name="licenseId">Id de la licencia</param>
    /// <param name="content">Zip para enviar</param>
    /// <returns></returns>
    Task<HttpResponseMessage> UploadCfdiAsync(string tenantId, string licenseId, MultipartFormDataContent content);

    /// <summary>
    /// Recupera los archivos de cfdi por pagina
    /// </summary>
    /// <param name="tenantId">Id del la licencia</param>
    /// <param name="licenseId">Id de la empresa</param>
    /// <param name="pageIndex">index de página consultada</param>
    /// <param name="pageSize">Tamaño de página</param>
    /// <param name="search">termino de búsqueda</param>
    /// <param name="date">Fecha en formato YYYY-MM-DD</param>
    /// <param name="documentType">tipo de documento a consultar</param>
    /// <param name="sort">campo para ordenar</param>
    /// <returns></returns>
    Task<HttpResponseMessage> GetCfdiFilesAsync(string tenantId, string licenseId,
        int pageIndex, int pageSize, string search, string date, string documentType, string sort);

    /// <summary>
    /// Descarga un archivo con los metadatos de Cfdi
    /// </summary>
    /// <param name="tenantId">Id del la licencia</param>
    /// <param name="licenseId">Id de la empresa</param>
    /// <param name="fileId">Id del archivo</param>
    /// <returns></returns>
    Task<HttpResponseMessage> GetCfdiFileByIdAsync(string tenantId, string licenseId, string fileId);
    #endregion
    #region Indicadores

    /// <summary>
    /// Recupera los indicadores globales
    /// </summary>
    /// <param name="requestParams"></param>
    /// <returns></returns>
    Task<HttpResponseMessage> GetGlobalIndicatorsAsync(Dictionary<string, string> requestParams);

    /// <summary>
    /// Recupera los indicadores personales
    /// </summary>
    /// <param name="tenantId">Id del tenant de la licencia</param>
    /// <param name="licenseId">Id de la licencia</param>
    /// <param name="requestParams"></param>
    /// <returns></returns>
    Task<HttpResponseMessage> GetPersonalIndicatorsAsync(string tenantId, string licenseId, Dictionary<string, string> requestParams);

    /// <summary>
    /// Crea indicadores personales
    /// </summary>
    /// <param name="tenantId">Id del tenant, licencia o RFC de la empresa</param>
    /// <param name="licenseId"></param>
    /// <param name="content">Contenido json con las definiciones</param>
    /// <returns></returns>
    Task<HttpResponseMessage> CreatePersonalIndicatorAsync(string tenantId, string licenseId, StringContent content);
    #endregion

    #region Companies

    /// <summary>
    /// Recupera las empresas vinculadas de Portal Maestro
    /// </summary>
    /// <returns></returns>
    Task<HttpResponseMessage> GetCompaniesAsync();

    /// <summary>
    /// Recupera las empresas vinculadas para pólizas
    /// </summary>
    /// <returns></returns>
    Task<HttpResponseMessage> GetCompaniesLinkedAsync();
    #endregion

    #region Sincronización
    /// <summary>
    /// Agrega una registro a la base de datos, para realizar una sincronización
    /// </summary>
    /// <param name="tenantId"></param>
    /// <param name="licenseId"></param>
    /// <param name="content">Json Payload</param>
    /// <returns></returns>
    Task<HttpResponseMessage> AddSynchronizationAsync(string tenantId, string licenseId, StringContent content);

    /// <summary>
    /// Command que almacena las diferencias en el servidor para empezar el proceso de sincronización
    /// </summary>
    /// <param name="content">Json Payload</param>
    /// <returns></returns>
    Task<HttpResponseMessage> CompaniesSynchronizationAsync(StringContent content);

    #region Sincronizaciones Periódicas

    /// <summary>
    /// Obtiene Sincronizaciones pendientes de procesar
    /// </summary>
    /// <param name="availableAddCompanyIds">Lista de Identificar unicos ADD (GuidEmpresa) (Tax Tenant al que pertenece)</param>
    /// <returns></returns>
    Task<HttpResponseMessage> GetPendingSyncJobsAsync(List<string>? availableAddCompanyIds = null);

    /// <summary>
    /// Envia la lista de diferencias para almacenamiento
    /// </summary>
    /// <param name="jobId">Identificar unico del Paso (Step) a actualizar</param>
    /// <param name="content">Diferencias a enviar</param>
    /// <param name="tenantRfc">Tax Tenant Id</param>
    /// <param name="licenseId">Identificar Unico de empresa</param>
    /// <returns></returns>
    Task<HttpResponseMessage> AddDifferencesToJobAsync(Guid jobId, StringContent content, string tenantRfc, string licenseId);


    /// <summary>
    /// Actualiza el status de sincronizacion
    /// </summary>
    /// <param name="jobId">Identificar unico del Paso (Step) a actualizar</param>
    /// <param name="content">actualizacion de Status</param>
    /// <param name="tenantRfc">Tax Tenant Id</param>
    /// <param name="licenseId">Identificar Unico de empresa</param>
    /// <returns></returns>
    Task<HttpResponseMessage> UpdateJobStatusAsync(Guid jobId, StringContent content, string tenantRfc, string licenseId);

    /// <summary>
    /// Actualiza progreso deDiferencias subidas
    /// </summary>
    /// <param name="jobId">Identificar unico del Paso (Step) a actualizar</param>
    /// <param name="content">actualización de porcentaje</param>
    /// <param name="tenantRfc">Tax Tenant Id</param>
    /// <param name="licenseId">Identificar Unico de empresa</param>
    /// <returns></returns>
    Task<HttpResponseMessage> UpdateDifferencesProgressAsync(Guid jobId, StringContent content, string tenantRfc, string licenseId);

    /// <summary>
    /// Actualiza stats de número diferencias agregadas a SAAC y cantidad de errores
    /// </summary>
    /// <param name="jobId">Identificar unico del Paso (Step) a actualizar</param>
    /// <param name="content">Stats de proceso de actualización</param>
    /// <param name="tenantRfc">Tax Tenant Id</param>
    /// <param name="licenseId">Identificar Unico de empresa</param>
    /// <returns></returns>
    Task<HttpResponseMessage> UpdateAddStatisticsAsync(Guid jobId, StringContent content, string tenantRfc, string licenseId);

    /// <summary>
    /// Busca informacion de un sync por ID
    /// </summary>
    /// <param name="jobId">Identificar unico del Paso (Step) a verificar</param>
    /// <returns></returns>
    Task<HttpResponseMessage> GetSyncJobByIdAsync(Guid jobId);

    /// <summary>
    /// Envia el resumen de sincronización para verificar totales con Datalake
    /// </summary>
    /// <param name="jobId">Identificador único del job</param>
    /// <param name="content">Payload del QuerySummary con rangos de fechas</param>
    /// <param name="tenantRfc">RFC del tenant</param>
    /// <param name="licenseId">ID de licencia</param>
    Task<HttpResponseMessage> SendSummaryVerificationAsync(Guid jobId, StringContent content, string tenantRfc, string licenseId);

    /// <summary>
    /// Carga un archivo ZIP (stream) con todos los CFDIs al backend vía POST /api/Cfdi/upload-zip-stream.
    /// El backend descomprime en memoria sin tocar disco.
    /// </summary>
    /// <param name="zipStream">Stream del ZIP a enviar (se lee en modo streaming).</param>
    /// <param name="fileName">Nombre del archivo (ej: cfdis_001.zip).</param>
    /// <param name="tenantRfc">RFC del tenant.</param>
    /// <param name="licenseId">ID de licencia.</param>
    /// <param name="jobId">JobId para trazabilidad (opcional).</param>
    Task<HttpResponseMessage> UploadCfdiZipStreamAsync(Stream zipStream, string fileName, string tenantRfc, string licenseId, string? jobId = null);
    #endregion
    #endregion
}

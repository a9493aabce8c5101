using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Britevex.Analiza.App.Domain.Models;

namespace Britevex.Analiza.App.Domain.Abstractions;

/// <summary>
/// Interfaz para el servicio de gestión de documentos en SAAC-DIGITAL
/// </summary>
public interface IAddDocumentService
{
        /// <summary>
        ///recupera los documentos de una empresa 
        /// </summary>
        /// <param name="guidEmpresa">GUID de la empresa en BriteVex</param>
        /// <param name="query">Parámetros de búsqueda, paginación y ordenamiento</param>
        /// <returns>Lista paginada de documentos en SAAC-DIGITAL de la empresa especificada</returns>
        /// <exception cref="Exception">Error al recuperar los documentos</exception>
    Task<AddDocumentResponse> GetDocumentsAsync(string guidEmpresa, AddDocumentQuery query);
        
    /// <summary>
    /// Crea un nuevo documento en SAAC-DIGITAL a partir de un archivo XML.
    /// </summary>
    /// <param name="guidEmpresa">GUID de la empresa en BriteVex</param>
    /// <param name="filePath">Ruta del archivo XML a enviar</param>
    /// <param name="tipoDocumento">Tipo de documento (cfdi, nomina, etc)</param>
    /// <param name="knownGuid">
    /// GUID de negocio con el que SAAC-DIGITAL almacenará el documento, o
    /// <c>null</c>/vacío para que el servicio genere uno. Permite que el cliente defina el
    /// identificador antes de tiempo, p. ej. un <c>GuiDocument</c> determinista derivado del
    /// UUID (<c>CfdiGuiDocument.Guid(uuid)</c>), que el datalake puede calcular localmente y
    /// reconocer al sincronizar.
    /// </param>
    /// <returns>
    /// Tupla con (exito, mensaje, guid). <c>guid</c> es el GUID que SAAC-DIGITAL terminó
    /// asignando al documento (el <c>knownGuid</c> recibido si se quedó vacío y es válido; el
    /// generado por SAAC en otro caso). Se devuelve en éxito y en reenvío exitoso para que el
    /// caller pueda persistirlo. <c>null</c> solo si la operación falla o no se pudo
    /// determinar el GUID real.
    /// </returns>
    Task<(bool success, string message, string guidDocumento)> CreateDocumentAsync(
        string guidEmpresa,
        string filePath,
        string tipoDocumento = "cfdi",
        string? knownGuid = null);

    /// <summary>
    /// Obtiene todos los GUIDs y UUIDs de comprobantes de SAAC-DIGITAL en un rango de fechas
    /// Implementa paginación automática y deserialización directa para optimizar el uso de memoria
    /// </summary>
    /// <param name="guidEmpresa">GUID de la empresa en SAAC-DIGITAL</param>
    /// <param name="rfcEmpresa">RFC de la empresa para validar que los GUIDs corresponden a esta empresa</param>
    /// <param name="startDate">Fecha de inicio del rango</param>
    /// <param name="endDate">Fecha de fin del rango</param>
    /// <returns>Diccionario con UUID (clave) y GUID (valor) de los documentos de la empresa que existen en SAAC</returns>
    Task<Dictionary<string, string>> GetAllDocumentGuidsAsync(string guidEmpresa, string rfcEmpresa, DateTime startDate, DateTime endDate);
    
    /// <summary>
    /// Busca un documento en SAAC-DIGITAL por UUID
    /// </summary>
    /// <param name="guidEmpresa">GUID de la empresa en SAAC-DIGITAL</param>
    /// <param name="uuid">UUID del CFDI a buscar</param>
    /// <returns>GUID del documento si existe, null si no se encuentra</returns>
    Task<string?> SearchDocumentByUuidAsync(string guidEmpresa, string uuid);
    
    /// <summary>
    /// Busca múltiples documentos por sus UUIDs en una sola operación
    /// </summary>
    /// <param name="guidEmpresa">GUID de la empresa en SAAC-DIGITAL</param>
    /// <param name="uuids">Lista de UUIDs a buscar</param>
    /// <returns>Diccionario con UUID como key y GUID del documento como value (solo los encontrados)</returns>
    Task<Dictionary<string, string>> SearchDocumentsByUuidsAsync(string guidEmpresa, List<string> uuids);
    
    /// <summary>
    /// Actualiza el estado de cancelación de un documento en SAAC-DIGITAL.
    /// </summary>
    /// <param name="guidEmpresa">GUID de la empresa en SAAC-DIGITAL.</param>
    /// <param name="uuid">UUID del CFDI a actualizar.</param>
    /// <param name="fechaCancelacion">Fecha de cancelación opcional.</param>
    /// <param name="guidDocumento">
    /// GUID de negocio del documento, si ya se conoce (p. ej. del índice del datalake). Cuando
    /// se provee, se usa directo con <c>operacion=PUT_STATUS_CANCEL_DOCUMENT e idDocumento</c>
    /// y se omite el round-trip READ; sin él se cae al flujo legacy
    /// <c>SEARCH_DOCUMENTS + idPropiedad=TFD_UUID</c> hasta actualizar la base SQL.
    /// </param>
    /// <returns>
    /// <c>true</c> si el flujo terminó de forma exitosa; <c>false</c> si algún paso del flujo
    /// falla (mismo criterio que antes — todo error de la API se traduce a <c>false</c>).
    /// </returns>
    Task<bool> UpdateDocumentCancelStatusAsync(string guidEmpresa, string uuid, DateTime? fechaCancelacion = null, string? guidDocumento = null);
    
    /// <summary>
    /// Crea múltiples documentos en SAAC-DIGITAL a partir de rutas de archivos
    /// </summary>
    /// <param name="guidEmpresa">GUID de la empresa en BriteVex</param>
    /// <param name="filePaths">Lista de rutas de archivos XML a enviar</param>
    /// <param name="tipoDocumento">Tipo de documento (cfdi, nomina, etc)</param>
    /// <returns>Lista de resultados con el estado de cada documento procesado</returns>
    Task<List<BatchDocumentResult>> CreateDocumentsBatchAsync(
        string guidEmpresa, 
        List<string> filePaths, 
        string tipoDocumento = "cfdi");

    /// <summary>
    /// Crea múltiples documentos en SAAC-DIGITAL a partir de bytes en memoria
    /// </summary>
    /// <param name="guidEmpresa">GUID de la empresa</param>
    /// <param name="documents">Lista de tuplas con (nombreArchivo, bytesDelArchivo)</param>
    /// <param name="tipoDocumento">Tipo de documento (cfdi, nomina, etc)</param>
    /// <returns>Lista de resultados con el estado de cada documento procesado</returns>
    Task<List<BatchDocumentResult>> CreateDocumentsBatchAsync(
        string guidEmpresa, 
        List<(string fileName, byte[] content)> documents, 
        string tipoDocumento = "cfdi");
    
    /// <summary>
    /// Crea múltiples documentos en SAAC-DIGITAL a partir de streams en memoria
    /// </summary>
    /// <param name="guidEmpresa">GUID de la empresa</param>
    /// <param name="documents">Lista de tuplas con (nombreArchivo, stream) donde stream contiene el XML</param>
    /// <param name="tipoDocumento">Tipo de documento (cfdi, nomina, etc)</param>
    /// <returns>Lista de resultados con el estado de cada documento procesado</returns>
    Task<List<BatchDocumentResult>> CreateDocumentsBatchAsync(
        string guidEmpresa,
        List<(string fileName, Stream content)> documents,
        string tipoDocumento = "cfdi");
         
    /// <summary>
    /// Determina si Add BriteVex está instalado y accesible en el sistema
    /// </summary>
    /// <returns>True si Add BriteVex está disponible, false en caso contrario</returns>
    bool SaciExists();

    /// <summary>
    /// descarga los documentos seleccionados en SAAC, en un archivo ZIP.
    /// </summary>
    /// <param name="guidEmpresa">El identificador único de la empresa asociada en SAAC-DIGITAL.</param>
    /// <param name="guidDocuments">Los identificadores únicos de los documentos a descargar.</param>
    /// <returns></returns>
    Task<Stream> DownloadDocumentsZipAsync(string guidEmpresa, List<string> guidDocuments);
}

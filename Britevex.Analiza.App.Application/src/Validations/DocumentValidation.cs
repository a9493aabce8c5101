/*
 * Performs the common checks on an incoming file before type-specific validation. It requires an
 * .xml extension, reads the file as text, rejects empty or unparsable content, and classifies the
 * document as CFDI or ANEXO24 by substring markers. On success the result holds a tuple of the raw
 * content and the type label; each failure returns only a message.
 */
using Britevex.Analiza.App.Domain;
using Britevex.Analiza.App.Domain.Abstractions.Validations;
using Britevex.Analiza.App.Domain.Dtos;
using Britevex.Analiza.App.Domain.Entities;
using System.Xml.Linq;

namespace Britevex.Analiza.App.Application.Validations;

public class DocumentValidation : IDocumentValidation
{
    public ValidationResult<Tuple<string, string>> ExecuteValidations(DtoMetadataFile metafile)
    {
        ValidationResult<Tuple<string, string>> commonsResult = new();

        // Lowercasing makes the extension check case-insensitive, so "FILE.XML" passes.
        if (!metafile.ProcessingPath.ToLower().EndsWith(".xml"))
        {
            commonsResult.Message = ValidationConstants.COMMONS_FILE_EXTENSION_IS_NOT_XML;
            return commonsResult;
        }

        // Leer el archivo XML como texto plano
        string xmlContentString;
        // FileShare.ReadWrite lets the file be opened while another process still has it open for
        // writing.
        try
        {
            using FileStream fs = new FileStream(metafile.ProcessingPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            using StreamReader reader = new StreamReader(fs);
            xmlContentString = reader.ReadToEnd();
        }
        catch (IOException ex)
        {
            // Only IOException is converted into a message; other exceptions from opening the file
            // propagate to the caller.
            commonsResult.Message = $"Error reading file: {ex.Message}";
            return commonsResult;
        }

        if (string.IsNullOrEmpty(xmlContentString))
        {
            commonsResult.Message = ValidationConstants.COMMONS_EMPTY_FILE;
            return commonsResult;
        }

        // Intentar parsear como XML para validar estructura
        try
        {
            // The parsed document is discarded: parsing only proves the text is well-formed, and
            // later steps work on the string.
            _ = XDocument.Parse(xmlContentString);
        }
        catch (Exception)
        {
            commonsResult.Message = ValidationConstants.COMMONS_FILE_CONTENT_IS_NOT_XML;

            return commonsResult;
        }

        // Detectar tipo basado en el contenido del string XML (patrones de namespace/tags)
        string documentType = "";
        // CFDI is tested first, so content containing both CFDI and Anexo24 markers is classified
        // as CFDI.
        if (xmlContentString.Contains("cfdi:Comprobante"))
        {
            documentType = "CFDI";
        }
        else if (xmlContentString.Contains("BCE:Balanza") || xmlContentString.Contains("catalogocuentas:Catalogo"))
        {
            documentType = "ANEXO24";
        }

        if (string.IsNullOrEmpty(documentType))
        {
            commonsResult.Message = ValidationConstants.COMMONS_INVALID_FILE;
            return commonsResult;
        }

        // Item1 is the full XML text and Item2 is the type label, either "CFDI" or "ANEXO24".
        commonsResult.Result = new(xmlContentString, documentType);

        return commonsResult;
    }
}

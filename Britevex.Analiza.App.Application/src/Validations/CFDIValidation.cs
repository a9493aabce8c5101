/*
 * Validates a CFDI 4.0 XML and decides which known company RFC it belongs to. The XML is converted
 * to JSON and built into a Comprobante, which must carry a complete fiscal stamp. The issuer or
 * receiver must be a known company; otherwise a concept billed on behalf of a third party whose
 * RFC is known is accepted. Any parsing or access exception becomes an invalid-file message.
 */
using Britevex.Analiza.App.Domain;
using Britevex.Analiza.App.Domain.Abstractions.Validations;
using Britevex.Analiza.App.Domain.Dtos;
using Britevex.Analiza.App.Domain.Entities;
using Britevex.Analiza.Prx.Domain.Cfdi40.Models;
using Britevex.Analiza.Prx.Domain.Transformers;

namespace Britevex.Analiza.App.Application.Validations;

public class CFDIValidation : ICFDIValidation
{
    public ValidationResult<string> ExecuteValidations(DtoMetadataFile metafile, List<DtoCompany> companies)
    {
        ValidationResult<string> result = new();

        try
        {
            var xmlJsonConvert = JsonTransformer.XmlToJSON(metafile.FileContent);

            Comprobante cfdi = new(xmlJsonConvert);

            // Validar si el CFDI está timbrado
            if (cfdi.TimbreFiscal is null ||
                string.IsNullOrEmpty(cfdi.TimbreFiscal.TfdUuid) ||
                string.IsNullOrEmpty(cfdi.TimbreFiscal.Version) ||
                string.IsNullOrEmpty(cfdi.TimbreFiscal.RfcProvCertif) ||
                string.IsNullOrEmpty(cfdi.TimbreFiscal.NoCertificadoSat))
            {
                // All four stamp fields must be non-empty; missing any one of them rejects the
                // document as unstamped.
                result.Message = ValidationConstants.CFDI_IS_NOT_STAMPED;
                return result;
            }

            // This block runs only when neither the issuer nor the receiver is a known company.
            if (!companies.Any(c => c.Rfc == cfdi.Emisor.Rfc) && !companies.Any(c => c.Rfc == cfdi.Receptor.Rfc))
            {
                if(cfdi.Conceptos.Any(c => c.ACuentaTerceros is not null))
                {
                    bool aCuentaTercerosExist = false;
                    // The break exits only the inner company loop, so the scan continues over
                    // later concepts, and the last concept with a matching third-party RFC sets
                    // the result.
                    foreach (var concepto in cfdi.Conceptos)
                    {
                        if(concepto.ACuentaTerceros is not null)
                        {
                            foreach(var company in companies)
                            {
                                if (concepto.ACuentaTerceros.RfcACuentaTerceros == company.Rfc)
                                {
                                    aCuentaTercerosExist = true;
                                    result.Result = concepto.ACuentaTerceros.RfcACuentaTerceros;
                                    break;
                                }
                            }
                        }
                    }
                    if (!aCuentaTercerosExist)
                    {
                        result.Message = ValidationConstants.CFDI_RFCS_ARE_NOT_IN_COMPANIES;
                        return result;
                    }
                }
                else
                {
                    // On rejection the result still carries the issuer RFC alongside the failure
                    // message.
                    result.Result = cfdi.Emisor.Rfc;
                    result.Message = ValidationConstants.CFDI_RFCS_ARE_NOT_IN_COMPANIES;
                    return result;
                }   
            }
            
            // When both the issuer and the receiver are known, the receiver check runs second and
            // overwrites the result. For example, issuer A and receiver B both known yields B. A
            // third-party match is never overwritten here, because this point is reached with it
            // only when neither party matched.
            if (companies.Any(c => c.Rfc == cfdi.Emisor.Rfc))
            {
                result.Result = cfdi.Emisor.Rfc;
            }

            if (companies.Any(c => c.Rfc == cfdi.Receptor.Rfc))
            {
                result.Result = cfdi.Receptor.Rfc;
            }
        }
        catch (Exception)
        {
            // Catch-all: errors in conversion, model building, or null navigation all map to the
            // same invalid-file message.
            result.Message = ValidationConstants.CFDI_INVALID_FILE;
            return result;
        }

        return result;
    }
}

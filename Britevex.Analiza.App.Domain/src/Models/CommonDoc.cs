/*
 * Puts invoices from the document store and from the datalake into one shape so the two sources
 * can be compared field by field. DocsResponse wraps a page from either source and converts each
 * row through the matching CommonDoc constructor.
 */
using System;
using Britevex.Analiza.App.Domain.Datalake;

namespace Britevex.Analiza.App.Domain.Models;

public class CommonDoc {
    public string? TfdUuid {get;set;}
    public DateTime Fecha {get;set;}
    public string? RfcEmisor {get;set;}
    public string? RazonSocialEmisor {get;set;}
    public string? RfcReceptor {get;set;}
    public string? RazonSocialReceptor {get;set;}
    public string? TipoComprobante {get;set;}
    public bool Vigente {get;set;}
    public decimal Total {get;set;}
    public string? NoCertificado {get;set;}
    public string? GuidDocument {get;set;}
    public string? GuidCompany {get;set;}

    public CommonDoc(AddDocument addDocument, bool esVigente){
        TfdUuid = addDocument.UUID;
        Fecha = addDocument.Fecha;
        RfcEmisor = addDocument.RFCEmisor;
        RazonSocialEmisor = addDocument.NombreEmisor;
        RfcReceptor = addDocument.RFCReceptor;
        RazonSocialReceptor = addDocument.NombreReceptor;
        TipoComprobante = addDocument.TipoComprobante;
        // A store document counts as current only when esVigente is true, the status text is not
        // "Cancelado" and no cancel date is set. For example, a true flag with a cancel date
        // yields false, and a false flag always yields false.
        if(!esVigente)
            Vigente = false;
        else
            Vigente = addDocument.MetadataEstatusApp != "Cancelado" && !addDocument.CancelDate.HasValue;
        Total = addDocument.Total;
        GuidDocument = addDocument.GuidDocument;
        GuidCompany = addDocument.GuidCompany;
    }

    public CommonDoc(DlkTotales doc, bool esVigente){
        TfdUuid =doc.TfdUuid;
        Fecha = doc.Fecha;
        RfcEmisor = doc.EmisorRfc;
        RazonSocialEmisor = doc.EmisorNombre;
        RfcReceptor = doc.ReceptorRfc;
        RazonSocialReceptor = doc.ReceptorNombre;
        TipoComprobante = doc.TipoComprobante;
        Vigente =doc.Vigente;
        Total = doc.Total;
        NoCertificado = doc.NoCertificado;
        // Datalake rows carry no store identifiers, so these become empty strings, while
        // NoCertificado is filled only on this path.
        GuidDocument= string.Empty;
        GuidCompany = string.Empty;
    }
}

public class DocsResponse{

    public int TotalRecords {get;set;}
    public int TotalPages {get;set;}

    public List<CommonDoc> Documents {get;set;} = new();

    public DocsResponse(){}
    public DocsResponse(AddDocumentResponse addDocumentResponse, bool esVigente){
        TotalRecords= addDocumentResponse.TotalRecords;
        TotalPages = addDocumentResponse.TotalPages;
        // Documents must be non-null here, because Select on a null list throws
        // ArgumentNullException.
        Documents = addDocumentResponse.Documents!.Select<AddDocument,CommonDoc>(doc=>new CommonDoc(doc, esVigente)).ToList();
    }
    public DocsResponse(DlkTotalesType dlkTotalesType, bool esVigente){
        // Datalake pages give only a total count, so TotalPages stays 0 here.
        TotalRecords = dlkTotalesType.TotalCount;
        Documents = dlkTotalesType.Totales.Select<DlkTotales,CommonDoc>(doc=>new CommonDoc(doc, esVigente)).ToList();
    }

}

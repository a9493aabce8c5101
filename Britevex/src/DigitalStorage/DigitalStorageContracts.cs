// Data contracts and message classes of the DigitalStorage SOAP service, svcutil form (XmlSerializer,
// as the operations' XmlSerializerFormat asks); members only where the client or callers use them. Enum-like
// types (MetadataAppType, SortFieldType, ViewType, ...) stay empty classes, as XmlSerializer rejects an enum without values.
namespace DigitalStorage {
    
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class ActualStatus { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Acuse { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class AdditionalNominas { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class BooleanStatusResult { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class CertificadoPublico { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class CertificateInfo { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Comprobante { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Comprobante1 { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class DocumentRef { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class GetBackupRestoreStatusResponseGetBackupRestoreStatusResult { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class GetDocumentStatusResponseGetDocumentStatusResult { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Index { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class IndexInfo { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class IndexManager { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class IndexMetadata { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class IndexSecurityMember { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class IndexTag { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class ListHeadersPublicCert { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Metadata { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class MetadataAppObj { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class MetadataDocumentRef { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class MetadataDocumentRefs { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class MetadataField { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class MetadataType1 { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class PageInfo { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class PageViewer { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Paging { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class PVResultHeader { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class QueryTerm { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class QueryViewerRows { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class Range { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class RecordCSDStatus { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class SortOrder { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class StorageBasicInfo {
        
        /// <summary>
        /// Read into DtoAddCompany.CompanyGuid by AddDigitalStorageService.GetListCompanies.
        /// Order=0 makes Guid the first child element of each StorageBasicInfo; once one member
        /// sets Order, XmlSerializer requires every element member of the type to set it, so a
        /// member added here needs its own Order value.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public string Guid { get; set; }
        
        /// <summary>
        /// Second element, copied to DtoAddCompany.Rfc. With no ElementName given, the XML element
        /// name is the property name, so renaming the property changes what is read.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public string Rfc { get; set; }
        
        /// <summary>
        /// Third element, mapped to DtoAddCompany.Name; an element missing from the reply leaves
        /// the property null rather than failing the read.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public string Name { get; set; }
        
        /// <summary>
        /// Fourth and last element, copied to DtoAddCompany.DatabaseName; further elements in the
        /// reply match no member here and are skipped by XmlSerializer.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public string DatabaseName { get; set; }
    }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class TermViewer { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class ValidatePublicCerResponse { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class ExportDocumentDSLDocumentType { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class MetadataAppType { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class MetadataDocumentRefApplicationType1 { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class SearcherParamType { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class SortFieldType { }

    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://tempuri.org/")]
    public partial class ViewType { }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAssociatedDocumentsRPC", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetAssociatedDocumentsRPCRequest {
        
        /// <summary>
        /// IsWrapped places the members inside one element named by WrapperName, and each public
        /// field becomes a child element named after the field, in Order sequence; guidSession is
        /// sent first.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string guidSession;
        
        /// <summary>
        /// Sent second, after guidSession; both ids travel as plain strings.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string guidReference;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAssociatedDocumentsRPCResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetAssociatedDocumentsRPCResponse {
        
        /// <summary>
        /// Read from the element named GetAssociatedDocumentsRPCResult inside the response wrapper;
        /// DocumentRef declares no members, so each item is created without any of its inner data.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public DocumentRef[] GetAssociatedDocumentsRPCResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocumentFieldValues", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetDocumentFieldValuesRequest {
        
        /// <summary>
        /// The session goes first, followed by keyField, the key values and the field list, in
        /// Order 0 to 3.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string guidSession;
        
        /// <summary>
        /// A single string at position 1; unlike keyValueList and fieldList it is not an array.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string keyField;
        
        /// <summary>
        /// String array at position 2, written as one element holding a child element per value.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public string[] keyValueList;
        
        /// <summary>
        /// Last request element (Order=3), also a string array; changing any Order value changes
        /// the sequence of elements the service receives.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public string[] fieldList;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDocumentFieldValuesResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetDocumentFieldValuesResponse {
        
        /// <summary>
        /// Jagged string array: each inner array is read as its own nested list inside the
        /// GetDocumentFieldValuesResult element.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string[][] GetDocumentFieldValuesResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetIndexTerms", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetIndexTermsRequest {
        
        /// <summary>
        /// The only request member; unlike the session-based operations here, GetIndexTerms carries
        /// no guidSession, just the index string.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string index;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetIndexTermsResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetIndexTermsResponse {
        
        /// <summary>
        /// Read from the GetIndexTermsResult element as a flat list of strings.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string[] GetIndexTermsResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetIndexTermsValues", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetIndexTermsValuesRequest {
        
        /// <summary>
        /// First of two request strings; index comes before field in the body.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string index;
        
        /// <summary>
        /// Order=1 places field after index inside the GetIndexTermsValues wrapper.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string field;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetIndexTermsValuesResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetIndexTermsValuesResponse {
        
        /// <summary>
        /// Flat string list read from GetIndexTermsValuesResult.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string[] GetIndexTermsValuesResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetSecurityIndex", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetSecurityIndexRequest {
        
        /// <summary>
        /// GetSecurityIndex sends only an index string with no session; GetSecurityIndexSession
        /// below is the variant that adds guidSession.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string index;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetSecurityIndexResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetSecurityIndexResponse {
        
        /// <summary>
        /// IndexSecurityMember declares no members here, so the array yields only as many empty
        /// objects as items returned.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public IndexSecurityMember[] GetSecurityIndexResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetSecurityIndexSession", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetSecurityIndexSessionRequest {
        
        /// <summary>
        /// Session id first (Order=0), the same position guidSession holds in every request of this
        /// file that has one.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string guidSession;
        
        /// <summary>
        /// Same element name as in GetSecurityIndexRequest, but here in second place, after the
        /// session.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string index;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetSecurityIndexSessionResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetSecurityIndexSessionResponse {
        
        /// <summary>
        /// Same item type as GetSecurityIndexResult, read from an element named after this
        /// operation instead.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public IndexSecurityMember[] GetSecurityIndexSessionResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetTagsIndex", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetTagsIndexRequest {
        
        /// <summary>
        /// GetTagsIndex also takes just an index string, without a session.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string index;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="GetTagsIndexResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class GetTagsIndexResponse {
        
        /// <summary>
        /// Array of IndexTag, a type with no members in this file, so the items carry no readable
        /// values.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public IndexTag[] GetTagsIndexResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="IndexComplexQuery", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class IndexComplexQueryRequest { }

    [System.ServiceModel.MessageContractAttribute(WrapperName="IndexComplexQueryResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class IndexComplexQueryResponse {
        
        /// <summary>
        /// IndexComplexQueryRequest declares no members, so its request wrapper is sent empty; the
        /// reply is a string list read from IndexComplexQueryResult.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string[] IndexComplexQueryResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="IndexQuery", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class IndexQueryRequest { }

    [System.ServiceModel.MessageContractAttribute(WrapperName="IndexQueryResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class IndexQueryResponse {
        
        /// <summary>
        /// Same shape as the complex query: an empty request wrapper and a string list under
        /// IndexQueryResult.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string[] IndexQueryResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="RemoveMetadataApps", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class RemoveMetadataAppsRequest {
        
        /// <summary>
        /// RemoveMetadataApps request; its response contract declares no members, so a successful
        /// call returns no data.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string guidSession;
        
        /// <summary>
        /// Document ids as a string array at position 1, each written as its own child element.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string[] guidDocuments;
        
        /// <summary>
        /// MetadataAppType has no members here, so this third element is serialized without
        /// content.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public MetadataAppType type;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="RemoveMetadataAppsResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class RemoveMetadataAppsResponse { }

    [System.ServiceModel.MessageContractAttribute(WrapperName="SearchByPageViwer", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class SearchByPageViwerRequest {
        
        /// <summary>
        /// First of five request members, sent in the order terms, QueryTerms, range, pageInfo,
        /// sort; element names follow the field names as written, including the capitalised
        /// QueryTerms.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public TermViewer[] terms;
        
        /// <summary>
        /// Array of QueryTerm at position 1; QueryTerm declares no members, so each item is sent as
        /// an empty element.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public QueryTerm[] QueryTerms;
        
        /// <summary>
        /// Range items at position 2; the lower-case field name range is the element name used in
        /// the body.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public Range[] range;
        
        /// <summary>
        /// A single PageInfo object rather than an array, sent fourth.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=3)]
        public PageInfo pageInfo;
        
        /// <summary>
        /// Last element (Order=4), a single SortOrder object.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=4)]
        public SortOrder sort;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="SearchByPageViwerResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class SearchByPageViwerResponse {
        
        /// <summary>
        /// One PageViewer object, not an array, read from the SearchByPageViwerResult element.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public PageViewer SearchByPageViwerResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="SearchRanking", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class SearchRankingRequest {
        
        /// <summary>
        /// SearchRanking takes only the term array, with no session or paging.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public TermViewer[] terms;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="SearchRankingResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class SearchRankingResponse {
        
        /// <summary>
        /// String list read from SearchRankingResult.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string[] SearchRankingResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="SearchTermsGroupBy", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class SearchTermsGroupByRequest {
        
        /// <summary>
        /// Same single-member request shape as SearchRanking, wrapped in a SearchTermsGroupBy
        /// element instead.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public TermViewer[] terms;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="SearchTermsGroupByResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class SearchTermsGroupByResponse {
        
        /// <summary>
        /// String list read from SearchTermsGroupByResult.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string[] SearchTermsGroupByResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="SearchTextDocument", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class SearchTextDocumentRequest {
        
        /// <summary>
        /// Index name first, then keyword and searcherParamType; no session is sent.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string indexName;
        
        /// <summary>
        /// Search text as a plain string at position 1.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string keyword;
        
        /// <summary>
        /// Third element, of the member-less SearcherParamType type.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=2)]
        public SearcherParamType searcherParamType;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="SearchTextDocumentResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class SearchTextDocumentResponse {
        
        /// <summary>
        /// Result strings read from SearchTextDocumentResult.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string[] SearchTextDocumentResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="SetDocuments", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class SetDocumentsRequest {
        
        /// <summary>
        /// The session comes first, then objectPath; both are strings.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string guidSession;
        
        /// <summary>
        /// A single path string, not a list, sent after the session.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public string objectPath;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="SetDocumentsResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class SetDocumentsResponse {
        
        /// <summary>
        /// The reply is a string array under SetDocumentsResult.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string[] SetDocumentsResult;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="SetMetadataApps", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class SetMetadataAppsRequest {
        
        /// <summary>
        /// Session first; the SetMetadataApps response contract declares no members, so nothing is
        /// read back.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string guidSession;
        
        /// <summary>
        /// Array of MetadataAppObj, a member-less type here, sent as the second element.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public MetadataAppObj[] apps;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="SetMetadataAppsResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class SetMetadataAppsResponse { }

    [System.ServiceModel.MessageContractAttribute(WrapperName="SetReferences", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class SetReferencesRequest {
        
        /// <summary>
        /// Session first, then the reference array; SetReferencesResponse also has no members.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=0)]
        public string guidSession;
        
        /// <summary>
        /// Array of MetadataDocumentRefs, written as the second child of the SetReferences wrapper
        /// element.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://tempuri.org/", Order=1)]
        public MetadataDocumentRefs[] references;
    }

    [System.ServiceModel.MessageContractAttribute(WrapperName="SetReferencesResponse", WrapperNamespace="http://tempuri.org/", IsWrapped=true)]
    public partial class SetReferencesResponse { }

}

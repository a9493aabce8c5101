namespace DigitalStorage {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    public partial class DigitalStorageClient : System.ServiceModel.ClientBase<IDigitalStorage>, IDigitalStorage {
        
    /// <summary>
    /// Implement this partial method to configure the service endpoint.
    /// </summary>
    /// <param name="serviceEndpoint">The endpoint to configure</param>
    /// <param name="clientCredentials">The client credentials</param>
    static partial void ConfigureEndpoint(System.ServiceModel.Description.ServiceEndpoint serviceEndpoint, System.ServiceModel.Description.ClientCredentials clientCredentials);
        
        public DigitalStorageClient() : 
                base(DigitalStorageClient.GetDefaultBinding(), DigitalStorageClient.GetDefaultEndpointAddress()) {
            this.Endpoint.Name = EndpointConfiguration.BasicHttpBinding_IDigitalStorage.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        
        public DigitalStorageClient(EndpointConfiguration endpointConfiguration) : 
                base(DigitalStorageClient.GetBindingForEndpoint(endpointConfiguration), DigitalStorageClient.GetEndpointAddress(endpointConfiguration)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        
        public DigitalStorageClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(DigitalStorageClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        
        public DigitalStorageClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(DigitalStorageClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress) {
            this.Endpoint.Name = endpointConfiguration.ToString();
            ConfigureEndpoint(this.Endpoint, this.ClientCredentials);
        }
        
        public DigitalStorageClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }
        
        public Comprobante GetComprobanteCFDI(string guidSession, string guidDocument) {
            return base.Channel.GetComprobanteCFDI(guidSession, guidDocument);
        }
        
        public System.Threading.Tasks.Task<Comprobante> GetComprobanteCFDIAsync(string guidSession, string guidDocument) {
            return base.Channel.GetComprobanteCFDIAsync(guidSession, guidDocument);
        }
        
        public Comprobante1 GetComprobanteCFD(string guidSession, string guidDocument) {
            return base.Channel.GetComprobanteCFD(guidSession, guidDocument);
        }
        
        public System.Threading.Tasks.Task<Comprobante1> GetComprobanteCFDAsync(string guidSession, string guidDocument) {
            return base.Channel.GetComprobanteCFDAsync(guidSession, guidDocument);
        }
        
        public Acuse GetAcuse(string guidSession, string guidDocument) {
            return base.Channel.GetAcuse(guidSession, guidDocument);
        }
        
        public System.Threading.Tasks.Task<Acuse> GetAcuseAsync(string guidSession, string guidDocument) {
            return base.Channel.GetAcuseAsync(guidSession, guidDocument);
        }
        
        public GetDocumentStatusResponseGetDocumentStatusResult GetDocumentStatus(string guidSession, string guidDocument) {
            return base.Channel.GetDocumentStatus(guidSession, guidDocument);
        }
        
        public System.Threading.Tasks.Task<GetDocumentStatusResponseGetDocumentStatusResult> GetDocumentStatusAsync(string guidSession, string guidDocument) {
            return base.Channel.GetDocumentStatusAsync(guidSession, guidDocument);
        }
        
        public ActualStatus GetActualDocumentStatus(string guidSession, string guidDocument) {
            return base.Channel.GetActualDocumentStatus(guidSession, guidDocument);
        }
        
        public System.Threading.Tasks.Task<ActualStatus> GetActualDocumentStatusAsync(string guidSession, string guidDocument) {
            return base.Channel.GetActualDocumentStatusAsync(guidSession, guidDocument);
        }
        
        public CertificateInfo GetCertificateInfo(string guidSession, string guidCertificate) {
            return base.Channel.GetCertificateInfo(guidSession, guidCertificate);
        }
        
        public System.Threading.Tasks.Task<CertificateInfo> GetCertificateInfoAsync(string guidSession, string guidCertificate) {
            return base.Channel.GetCertificateInfoAsync(guidSession, guidCertificate);
        }
        
        public CertificateInfo[] GetCertificateList(string guidSession) {
            return base.Channel.GetCertificateList(guidSession);
        }
        
        public System.Threading.Tasks.Task<CertificateInfo[]> GetCertificateListAsync(string guidSession) {
            return base.Channel.GetCertificateListAsync(guidSession);
        }
        
        public string GetXMLDocument(string guidSession, string guidDocument) {
            return base.Channel.GetXMLDocument(guidSession, guidDocument);
        }
        
        public System.Threading.Tasks.Task<string> GetXMLDocumentAsync(string guidSession, string guidDocument) {
            return base.Channel.GetXMLDocumentAsync(guidSession, guidDocument);
        }
        
        public string GetXMLString(string guidDSL, string guidDocument) {
            return base.Channel.GetXMLString(guidDSL, guidDocument);
        }
        
        public System.Threading.Tasks.Task<string> GetXMLStringAsync(string guidDSL, string guidDocument) {
            return base.Channel.GetXMLStringAsync(guidDSL, guidDocument);
        }
        
        public Comprobante GetComprobanteCFDIByUUID(string guidSession, string uuidDocument) {
            return base.Channel.GetComprobanteCFDIByUUID(guidSession, uuidDocument);
        }
        
        public System.Threading.Tasks.Task<Comprobante> GetComprobanteCFDIByUUIDAsync(string guidSession, string uuidDocument) {
            return base.Channel.GetComprobanteCFDIByUUIDAsync(guidSession, uuidDocument);
        }
        
        public Metadata GetMetadata(string guidSession, string guidDocument) {
            return base.Channel.GetMetadata(guidSession, guidDocument);
        }
        
        public System.Threading.Tasks.Task<Metadata> GetMetadataAsync(string guidSession, string guidDocument) {
            return base.Channel.GetMetadataAsync(guidSession, guidDocument);
        }
        
        public Metadata GetMetadataWOSession(string guidDSL, string guidDocument) {
            return base.Channel.GetMetadataWOSession(guidDSL, guidDocument);
        }
        
        public System.Threading.Tasks.Task<Metadata> GetMetadataWOSessionAsync(string guidDSL, string guidDocument) {
            return base.Channel.GetMetadataWOSessionAsync(guidDSL, guidDocument);
        }
        
        public string GetMetadataAppWOSession(string guidDSL, string guidDocument, MetadataAppType type) {
            return base.Channel.GetMetadataAppWOSession(guidDSL, guidDocument, type);
        }
        
        public System.Threading.Tasks.Task<string> GetMetadataAppWOSessionAsync(string guidDSL, string guidDocument, MetadataAppType type) {
            return base.Channel.GetMetadataAppWOSessionAsync(guidDSL, guidDocument, type);
        }
        
        public string GetMetadataApp(string guidSession, string guidDocument, MetadataAppType type) {
            return base.Channel.GetMetadataApp(guidSession, guidDocument, type);
        }
        
        public System.Threading.Tasks.Task<string> GetMetadataAppAsync(string guidSession, string guidDocument, MetadataAppType type) {
            return base.Channel.GetMetadataAppAsync(guidSession, guidDocument, type);
        }
        
        public MetadataType1 GetDocumentType(string guidSession, string guidDocument) {
            return base.Channel.GetDocumentType(guidSession, guidDocument);
        }
        
        public System.Threading.Tasks.Task<MetadataType1> GetDocumentTypeAsync(string guidSession, string guidDocument) {
            return base.Channel.GetDocumentTypeAsync(guidSession, guidDocument);
        }
        
        public bool IsAssociated(string guidSession, string guidDocument) {
            return base.Channel.IsAssociated(guidSession, guidDocument);
        }
        
        public System.Threading.Tasks.Task<bool> IsAssociatedAsync(string guidSession, string guidDocument) {
            return base.Channel.IsAssociatedAsync(guidSession, guidDocument);
        }
        
        public int GetAssociatedDocumentsCount(string guidSession, string guidReference) {
            return base.Channel.GetAssociatedDocumentsCount(guidSession, guidReference);
        }
        
        public System.Threading.Tasks.Task<int> GetAssociatedDocumentsCountAsync(string guidSession, string guidReference) {
            return base.Channel.GetAssociatedDocumentsCountAsync(guidSession, guidReference);
        }
        
        public DocumentRef[] GetAssociatedDocuments(string guidSession, string guidReference) {
            return base.Channel.GetAssociatedDocuments(guidSession, guidReference);
        }
        
        public System.Threading.Tasks.Task<DocumentRef[]> GetAssociatedDocumentsAsync(string guidSession, string guidReference) {
            return base.Channel.GetAssociatedDocumentsAsync(guidSession, guidReference);
        }
        
        public DocumentRef[] GetAssociatedDocumentsWOSession(string guidDSL, string guidReference) {
            return base.Channel.GetAssociatedDocumentsWOSession(guidDSL, guidReference);
        }
        
        public System.Threading.Tasks.Task<DocumentRef[]> GetAssociatedDocumentsWOSessionAsync(string guidDSL, string guidReference) {
            return base.Channel.GetAssociatedDocumentsWOSessionAsync(guidDSL, guidReference);
        }
        
        public DocumentRef[] GetAssociatedDocumentsPaging(string guidSession, string guidReference, Paging paging, string sortKeyword, bool SortReverse, SortFieldType sortFieldType) {
            return base.Channel.GetAssociatedDocumentsPaging(guidSession, guidReference, paging, sortKeyword, SortReverse, sortFieldType);
        }
        
        public System.Threading.Tasks.Task<DocumentRef[]> GetAssociatedDocumentsPagingAsync(string guidSession, string guidReference, Paging paging, string sortKeyword, bool SortReverse, SortFieldType sortFieldType) {
            return base.Channel.GetAssociatedDocumentsPagingAsync(guidSession, guidReference, paging, sortKeyword, SortReverse, sortFieldType);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetAssociatedDocumentsRPCResponse IDigitalStorage.GetAssociatedDocumentsRPC(GetAssociatedDocumentsRPCRequest request) {
            return base.Channel.GetAssociatedDocumentsRPC(request);
        }
        
        public DocumentRef[] GetAssociatedDocumentsRPC(string guidSession, string guidReference) {
            GetAssociatedDocumentsRPCRequest inValue = new GetAssociatedDocumentsRPCRequest();
            inValue.guidSession = guidSession;
            inValue.guidReference = guidReference;
            GetAssociatedDocumentsRPCResponse retVal = ((IDigitalStorage)(this)).GetAssociatedDocumentsRPC(inValue);
            return retVal.GetAssociatedDocumentsRPCResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetAssociatedDocumentsRPCResponse> IDigitalStorage.GetAssociatedDocumentsRPCAsync(GetAssociatedDocumentsRPCRequest request) {
            return base.Channel.GetAssociatedDocumentsRPCAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetAssociatedDocumentsRPCResponse> GetAssociatedDocumentsRPCAsync(string guidSession, string guidReference) {
            GetAssociatedDocumentsRPCRequest inValue = new GetAssociatedDocumentsRPCRequest();
            inValue.guidSession = guidSession;
            inValue.guidReference = guidReference;
            return ((IDigitalStorage)(this)).GetAssociatedDocumentsRPCAsync(inValue);
        }
        
        public MetadataDocumentRef[] GetDocumentRefs(string guidSession, string guidDocument) {
            return base.Channel.GetDocumentRefs(guidSession, guidDocument);
        }
        
        public System.Threading.Tasks.Task<MetadataDocumentRef[]> GetDocumentRefsAsync(string guidSession, string guidDocument) {
            return base.Channel.GetDocumentRefsAsync(guidSession, guidDocument);
        }
        
        public PVResultHeader GetDocumentRefsView(string guidSession, string guidDocument) {
            return base.Channel.GetDocumentRefsView(guidSession, guidDocument);
        }
        
        public System.Threading.Tasks.Task<PVResultHeader> GetDocumentRefsViewAsync(string guidSession, string guidDocument) {
            return base.Channel.GetDocumentRefsViewAsync(guidSession, guidDocument);
        }
        
        public void DeleteDocumentCFDI(string guidSession, string guidDocument) {
            base.Channel.DeleteDocumentCFDI(guidSession, guidDocument);
        }
        
        public System.Threading.Tasks.Task DeleteDocumentCFDIAsync(string guidSession, string guidDocument) {
            return base.Channel.DeleteDocumentCFDIAsync(guidSession, guidDocument);
        }
        
        public string DeleteDocumentsCFDI(string guidSession, string[] listado) {
            return base.Channel.DeleteDocumentsCFDI(guidSession, listado);
        }
        
        public System.Threading.Tasks.Task<string> DeleteDocumentsCFDIAsync(string guidSession, string[] listado) {
            return base.Channel.DeleteDocumentsCFDIAsync(guidSession, listado);
        }
        
        public string[] ValidateDeleteDocumentsCFDI(string guidSession, string[] listado) {
            return base.Channel.ValidateDeleteDocumentsCFDI(guidSession, listado);
        }
        
        public System.Threading.Tasks.Task<string[]> ValidateDeleteDocumentsCFDIAsync(string guidSession, string[] listado) {
            return base.Channel.ValidateDeleteDocumentsCFDIAsync(guidSession, listado);
        }
        
        public void RemoveMetadataApp(string guidSession, string guidDocument, MetadataAppType type) {
            base.Channel.RemoveMetadataApp(guidSession, guidDocument, type);
        }
        
        public System.Threading.Tasks.Task RemoveMetadataAppAsync(string guidSession, string guidDocument, MetadataAppType type) {
            return base.Channel.RemoveMetadataAppAsync(guidSession, guidDocument, type);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        RemoveMetadataAppsResponse IDigitalStorage.RemoveMetadataApps(RemoveMetadataAppsRequest request) {
            return base.Channel.RemoveMetadataApps(request);
        }
        
        public void RemoveMetadataApps(string guidSession, string[] guidDocuments, MetadataAppType type) {
            RemoveMetadataAppsRequest inValue = new RemoveMetadataAppsRequest();
            inValue.guidSession = guidSession;
            inValue.guidDocuments = guidDocuments;
            inValue.type = type;
            ((IDigitalStorage)(this)).RemoveMetadataApps(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<RemoveMetadataAppsResponse> IDigitalStorage.RemoveMetadataAppsAsync(RemoveMetadataAppsRequest request) {
            return base.Channel.RemoveMetadataAppsAsync(request);
        }
        
        public System.Threading.Tasks.Task<RemoveMetadataAppsResponse> RemoveMetadataAppsAsync(string guidSession, string[] guidDocuments, MetadataAppType type) {
            RemoveMetadataAppsRequest inValue = new RemoveMetadataAppsRequest();
            inValue.guidSession = guidSession;
            inValue.guidDocuments = guidDocuments;
            inValue.type = type;
            return ((IDigitalStorage)(this)).RemoveMetadataAppsAsync(inValue);
        }
        
        public void RemoveReference(string guidSession, string guidDocument, string guidReference) {
            base.Channel.RemoveReference(guidSession, guidDocument, guidReference);
        }
        
        public System.Threading.Tasks.Task RemoveReferenceAsync(string guidSession, string guidDocument, string guidReference) {
            return base.Channel.RemoveReferenceAsync(guidSession, guidDocument, guidReference);
        }
        
        public void RemoveAllReferencesByGuid(string guidSession, string[] references) {
            base.Channel.RemoveAllReferencesByGuid(guidSession, references);
        }
        
        public System.Threading.Tasks.Task RemoveAllReferencesByGuidAsync(string guidSession, string[] references) {
            return base.Channel.RemoveAllReferencesByGuidAsync(guidSession, references);
        }
        
        public void RemoveAllReferenceByGuid(string guidSession, string guidReference) {
            base.Channel.RemoveAllReferenceByGuid(guidSession, guidReference);
        }
        
        public System.Threading.Tasks.Task RemoveAllReferenceByGuidAsync(string guidSession, string guidReference) {
            return base.Channel.RemoveAllReferenceByGuidAsync(guidSession, guidReference);
        }
        
        public void RemoveAllReferencesByApplication(string guidSession, MetadataDocumentRefApplicationType1 appType) {
            base.Channel.RemoveAllReferencesByApplication(guidSession, appType);
        }
        
        public System.Threading.Tasks.Task RemoveAllReferencesByApplicationAsync(string guidSession, MetadataDocumentRefApplicationType1 appType) {
            return base.Channel.RemoveAllReferencesByApplicationAsync(guidSession, appType);
        }
        
        public string SetCertificate(string guidSession, string cer, string key, string password) {
            return base.Channel.SetCertificate(guidSession, cer, key, password);
        }
        
        public System.Threading.Tasks.Task<string> SetCertificateAsync(string guidSession, string cer, string key, string password) {
            return base.Channel.SetCertificateAsync(guidSession, cer, key, password);
        }
        
        public string SetCertificateBase(string guidSession, string cer, string key, string password) {
            return base.Channel.SetCertificateBase(guidSession, cer, key, password);
        }
        
        public System.Threading.Tasks.Task<string> SetCertificateBaseAsync(string guidSession, string cer, string key, string password) {
            return base.Channel.SetCertificateBaseAsync(guidSession, cer, key, password);
        }
        
        public string SetCertificateWithRFC(string guidSession, string cer, string key, string password, string rfc) {
            return base.Channel.SetCertificateWithRFC(guidSession, cer, key, password, rfc);
        }
        
        public System.Threading.Tasks.Task<string> SetCertificateWithRFCAsync(string guidSession, string cer, string key, string password, string rfc) {
            return base.Channel.SetCertificateWithRFCAsync(guidSession, cer, key, password, rfc);
        }
        
        public string SetPublicCertificate(string cer) {
            return base.Channel.SetPublicCertificate(cer);
        }
        
        public System.Threading.Tasks.Task<string> SetPublicCertificateAsync(string cer) {
            return base.Channel.SetPublicCertificateAsync(cer);
        }
        
        public RecordCSDStatus GetFullCSDStatus(string SerialNumber) {
            return base.Channel.GetFullCSDStatus(SerialNumber);
        }
        
        public System.Threading.Tasks.Task<RecordCSDStatus> GetFullCSDStatusAsync(string SerialNumber) {
            return base.Channel.GetFullCSDStatusAsync(SerialNumber);
        }
        
        public CertificadoPublico SearchPublicCertificateBySerie(string Serial) {
            return base.Channel.SearchPublicCertificateBySerie(Serial);
        }
        
        public System.Threading.Tasks.Task<CertificadoPublico> SearchPublicCertificateBySerieAsync(string Serial) {
            return base.Channel.SearchPublicCertificateBySerieAsync(Serial);
        }
        
        public ValidatePublicCerResponse ValidatePublicCertificate(string cer) {
            return base.Channel.ValidatePublicCertificate(cer);
        }
        
        public System.Threading.Tasks.Task<ValidatePublicCerResponse> ValidatePublicCertificateAsync(string cer) {
            return base.Channel.ValidatePublicCertificateAsync(cer);
        }
        
        public ListHeadersPublicCert SearchPublicCertificateDSL(string guidSession, string keyword, int from, int to, string sortkeyword, bool sortAsc, SortFieldType sortFieldType) {
            return base.Channel.SearchPublicCertificateDSL(guidSession, keyword, from, to, sortkeyword, sortAsc, sortFieldType);
        }
        
        public System.Threading.Tasks.Task<ListHeadersPublicCert> SearchPublicCertificateDSLAsync(string guidSession, string keyword, int from, int to, string sortkeyword, bool sortAsc, SortFieldType sortFieldType) {
            return base.Channel.SearchPublicCertificateDSLAsync(guidSession, keyword, from, to, sortkeyword, sortAsc, sortFieldType);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SetDocumentsResponse IDigitalStorage.SetDocuments(SetDocumentsRequest request) {
            return base.Channel.SetDocuments(request);
        }
        
        public string[] SetDocuments(string guidSession, string objectPath) {
            SetDocumentsRequest inValue = new SetDocumentsRequest();
            inValue.guidSession = guidSession;
            inValue.objectPath = objectPath;
            SetDocumentsResponse retVal = ((IDigitalStorage)(this)).SetDocuments(inValue);
            return retVal.SetDocumentsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetDocumentsResponse> IDigitalStorage.SetDocumentsAsync(SetDocumentsRequest request) {
            return base.Channel.SetDocumentsAsync(request);
        }
        
        public System.Threading.Tasks.Task<SetDocumentsResponse> SetDocumentsAsync(string guidSession, string objectPath) {
            SetDocumentsRequest inValue = new SetDocumentsRequest();
            inValue.guidSession = guidSession;
            inValue.objectPath = objectPath;
            return ((IDigitalStorage)(this)).SetDocumentsAsync(inValue);
        }
        
        public void LockCertificate(string guidSession, string guidCertificate, bool lockDocument) {
            base.Channel.LockCertificate(guidSession, guidCertificate, lockDocument);
        }
        
        public System.Threading.Tasks.Task LockCertificateAsync(string guidSession, string guidCertificate, bool lockDocument) {
            return base.Channel.LockCertificateAsync(guidSession, guidCertificate, lockDocument);
        }
        
        public void SetMetadataApp(string guidSession, string guidDocument, MetadataAppType type, string value) {
            base.Channel.SetMetadataApp(guidSession, guidDocument, type, value);
        }
        
        public System.Threading.Tasks.Task SetMetadataAppAsync(string guidSession, string guidDocument, MetadataAppType type, string value) {
            return base.Channel.SetMetadataAppAsync(guidSession, guidDocument, type, value);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SetMetadataAppsResponse IDigitalStorage.SetMetadataApps(SetMetadataAppsRequest request) {
            return base.Channel.SetMetadataApps(request);
        }
        
        public void SetMetadataApps(string guidSession, MetadataAppObj[] apps) {
            SetMetadataAppsRequest inValue = new SetMetadataAppsRequest();
            inValue.guidSession = guidSession;
            inValue.apps = apps;
            ((IDigitalStorage)(this)).SetMetadataApps(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetMetadataAppsResponse> IDigitalStorage.SetMetadataAppsAsync(SetMetadataAppsRequest request) {
            return base.Channel.SetMetadataAppsAsync(request);
        }
        
        public System.Threading.Tasks.Task<SetMetadataAppsResponse> SetMetadataAppsAsync(string guidSession, MetadataAppObj[] apps) {
            SetMetadataAppsRequest inValue = new SetMetadataAppsRequest();
            inValue.guidSession = guidSession;
            inValue.apps = apps;
            return ((IDigitalStorage)(this)).SetMetadataAppsAsync(inValue);
        }
        
        public void SetMetadataAppNominas(string guidSession, string guidDocument, AdditionalNominas value) {
            base.Channel.SetMetadataAppNominas(guidSession, guidDocument, value);
        }
        
        public System.Threading.Tasks.Task SetMetadataAppNominasAsync(string guidSession, string guidDocument, AdditionalNominas value) {
            return base.Channel.SetMetadataAppNominasAsync(guidSession, guidDocument, value);
        }
        
        public AdditionalNominas GetMetadataAppNominas(string guidSession, string guidDocument) {
            return base.Channel.GetMetadataAppNominas(guidSession, guidDocument);
        }
        
        public System.Threading.Tasks.Task<AdditionalNominas> GetMetadataAppNominasAsync(string guidSession, string guidDocument) {
            return base.Channel.GetMetadataAppNominasAsync(guidSession, guidDocument);
        }
        
        public void SetReference(string guidSession, string guidDocument, MetadataDocumentRef reference) {
            base.Channel.SetReference(guidSession, guidDocument, reference);
        }
        
        public System.Threading.Tasks.Task SetReferenceAsync(string guidSession, string guidDocument, MetadataDocumentRef reference) {
            return base.Channel.SetReferenceAsync(guidSession, guidDocument, reference);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SetReferencesResponse IDigitalStorage.SetReferences(SetReferencesRequest request) {
            return base.Channel.SetReferences(request);
        }
        
        public void SetReferences(string guidSession, MetadataDocumentRefs[] references) {
            SetReferencesRequest inValue = new SetReferencesRequest();
            inValue.guidSession = guidSession;
            inValue.references = references;
            ((IDigitalStorage)(this)).SetReferences(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SetReferencesResponse> IDigitalStorage.SetReferencesAsync(SetReferencesRequest request) {
            return base.Channel.SetReferencesAsync(request);
        }
        
        public System.Threading.Tasks.Task<SetReferencesResponse> SetReferencesAsync(string guidSession, MetadataDocumentRefs[] references) {
            SetReferencesRequest inValue = new SetReferencesRequest();
            inValue.guidSession = guidSession;
            inValue.references = references;
            return ((IDigitalStorage)(this)).SetReferencesAsync(inValue);
        }
        
        public string SetReferencesByTerm(string guidSession, MetadataDocumentRefs[] references, string term) {
            return base.Channel.SetReferencesByTerm(guidSession, references, term);
        }
        
        public System.Threading.Tasks.Task<string> SetReferencesByTermAsync(string guidSession, MetadataDocumentRefs[] references, string term) {
            return base.Channel.SetReferencesByTermAsync(guidSession, references, term);
        }
        
        public BooleanStatusResult[] SetReferencesByTermSync(string guidSession, MetadataDocumentRefs[] references, string term) {
            return base.Channel.SetReferencesByTermSync(guidSession, references, term);
        }
        
        public System.Threading.Tasks.Task<BooleanStatusResult[]> SetReferencesByTermSyncAsync(string guidSession, MetadataDocumentRefs[] references, string term) {
            return base.Channel.SetReferencesByTermSyncAsync(guidSession, references, term);
        }
        
        public double IndexDocument(string indexName, string fileToIndex) {
            return base.Channel.IndexDocument(indexName, fileToIndex);
        }
        
        public System.Threading.Tasks.Task<double> IndexDocumentAsync(string indexName, string fileToIndex) {
            return base.Channel.IndexDocumentAsync(indexName, fileToIndex);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SearchTextDocumentResponse IDigitalStorage.SearchTextDocument(SearchTextDocumentRequest request) {
            return base.Channel.SearchTextDocument(request);
        }
        
        public string[] SearchTextDocument(string indexName, string keyword, SearcherParamType searcherParamType) {
            SearchTextDocumentRequest inValue = new SearchTextDocumentRequest();
            inValue.indexName = indexName;
            inValue.keyword = keyword;
            inValue.searcherParamType = searcherParamType;
            SearchTextDocumentResponse retVal = ((IDigitalStorage)(this)).SearchTextDocument(inValue);
            return retVal.SearchTextDocumentResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SearchTextDocumentResponse> IDigitalStorage.SearchTextDocumentAsync(SearchTextDocumentRequest request) {
            return base.Channel.SearchTextDocumentAsync(request);
        }
        
        public System.Threading.Tasks.Task<SearchTextDocumentResponse> SearchTextDocumentAsync(string indexName, string keyword, SearcherParamType searcherParamType) {
            SearchTextDocumentRequest inValue = new SearchTextDocumentRequest();
            inValue.indexName = indexName;
            inValue.keyword = keyword;
            inValue.searcherParamType = searcherParamType;
            return ((IDigitalStorage)(this)).SearchTextDocumentAsync(inValue);
        }
        
        public bool DeleteFile(string indexName, string keyword, bool deleleFile) {
            return base.Channel.DeleteFile(indexName, keyword, deleleFile);
        }
        
        public System.Threading.Tasks.Task<bool> DeleteFileAsync(string indexName, string keyword, bool deleleFile) {
            return base.Channel.DeleteFileAsync(indexName, keyword, deleleFile);
        }
        
        public bool UpdateFileToStamp(string indexName, string keyword, string newfileName, string newStreamFileBase64) {
            return base.Channel.UpdateFileToStamp(indexName, keyword, newfileName, newStreamFileBase64);
        }
        
        public System.Threading.Tasks.Task<bool> UpdateFileToStampAsync(string indexName, string keyword, string newfileName, string newStreamFileBase64) {
            return base.Channel.UpdateFileToStampAsync(indexName, keyword, newfileName, newStreamFileBase64);
        }
        
        public bool UpdateFile(string indexName, string keyword, string newfileName, string newStreamFileBase64) {
            return base.Channel.UpdateFile(indexName, keyword, newfileName, newStreamFileBase64);
        }
        
        public System.Threading.Tasks.Task<bool> UpdateFileAsync(string indexName, string keyword, string newfileName, string newStreamFileBase64) {
            return base.Channel.UpdateFileAsync(indexName, keyword, newfileName, newStreamFileBase64);
        }
        
        public QueryViewerRows SearchDocument(string indexName, string keyword) {
            return base.Channel.SearchDocument(indexName, keyword);
        }
        
        public System.Threading.Tasks.Task<QueryViewerRows> SearchDocumentAsync(string indexName, string keyword) {
            return base.Channel.SearchDocumentAsync(indexName, keyword);
        }
        
        public QueryViewerRows SearchDocumentMultiReturn(string indexName, string keyword, string sortKeyword, bool SortReverse) {
            return base.Channel.SearchDocumentMultiReturn(indexName, keyword, sortKeyword, SortReverse);
        }
        
        public System.Threading.Tasks.Task<QueryViewerRows> SearchDocumentMultiReturnAsync(string indexName, string keyword, string sortKeyword, bool SortReverse) {
            return base.Channel.SearchDocumentMultiReturnAsync(indexName, keyword, sortKeyword, SortReverse);
        }
        
        public void SearchDocument2() {
            base.Channel.SearchDocument2();
        }
        
        public System.Threading.Tasks.Task SearchDocument2Async() {
            return base.Channel.SearchDocument2Async();
        }
        
        public QueryViewerRows SearchDocumentSort(string indexName, string keyword, string sortKeyword, bool SortReverse) {
            return base.Channel.SearchDocumentSort(indexName, keyword, sortKeyword, SortReverse);
        }
        
        public System.Threading.Tasks.Task<QueryViewerRows> SearchDocumentSortAsync(string indexName, string keyword, string sortKeyword, bool SortReverse) {
            return base.Channel.SearchDocumentSortAsync(indexName, keyword, sortKeyword, SortReverse);
        }
        
        public QueryViewerRows SearchDocumentPaging(string indexName, string keyword, string sortKeyword, bool SortReverse, Paging paging, SortFieldType sortFieldType) {
            return base.Channel.SearchDocumentPaging(indexName, keyword, sortKeyword, SortReverse, paging, sortFieldType);
        }
        
        public System.Threading.Tasks.Task<QueryViewerRows> SearchDocumentPagingAsync(string indexName, string keyword, string sortKeyword, bool SortReverse, Paging paging, SortFieldType sortFieldType) {
            return base.Channel.SearchDocumentPagingAsync(indexName, keyword, sortKeyword, SortReverse, paging, sortFieldType);
        }
        
        public QueryViewerRows SearchDocumentMultipleValues(string indexName, string keyword, string sortKeyword, bool SortReverse, Paging paging, SortFieldType sortFieldType, bool multipleValuesReturn) {
            return base.Channel.SearchDocumentMultipleValues(indexName, keyword, sortKeyword, SortReverse, paging, sortFieldType, multipleValuesReturn);
        }
        
        public System.Threading.Tasks.Task<QueryViewerRows> SearchDocumentMultipleValuesAsync(string indexName, string keyword, string sortKeyword, bool SortReverse, Paging paging, SortFieldType sortFieldType, bool multipleValuesReturn) {
            return base.Channel.SearchDocumentMultipleValuesAsync(indexName, keyword, sortKeyword, SortReverse, paging, sortFieldType, multipleValuesReturn);
        }
        
        public decimal SearchTotalFieldGetSum(string indexName, string keyword, string sortKeyword, bool SortReverse, Paging paging, SortFieldType sortFieldType, bool multipleValuesReturn) {
            return base.Channel.SearchTotalFieldGetSum(indexName, keyword, sortKeyword, SortReverse, paging, sortFieldType, multipleValuesReturn);
        }
        
        public System.Threading.Tasks.Task<decimal> SearchTotalFieldGetSumAsync(string indexName, string keyword, string sortKeyword, bool SortReverse, Paging paging, SortFieldType sortFieldType, bool multipleValuesReturn) {
            return base.Channel.SearchTotalFieldGetSumAsync(indexName, keyword, sortKeyword, SortReverse, paging, sortFieldType, multipleValuesReturn);
        }
        
        public string IndexDirectory(string indexName, string directoryPath) {
            return base.Channel.IndexDirectory(indexName, directoryPath);
        }
        
        public System.Threading.Tasks.Task<string> IndexDirectoryAsync(string indexName, string directoryPath) {
            return base.Channel.IndexDirectoryAsync(indexName, directoryPath);
        }
        
        public string IndexDirectory_out(string guid) {
            return base.Channel.IndexDirectory_out(guid);
        }
        
        public System.Threading.Tasks.Task<string> IndexDirectory_outAsync(string guid) {
            return base.Channel.IndexDirectory_outAsync(guid);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        IndexQueryResponse IDigitalStorage.IndexQuery(IndexQueryRequest request) {
            return base.Channel.IndexQuery(request);
        }
        
        public string[] IndexQuery() {
            IndexQueryRequest inValue = new IndexQueryRequest();
            IndexQueryResponse retVal = ((IDigitalStorage)(this)).IndexQuery(inValue);
            return retVal.IndexQueryResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<IndexQueryResponse> IDigitalStorage.IndexQueryAsync(IndexQueryRequest request) {
            return base.Channel.IndexQueryAsync(request);
        }
        
        public System.Threading.Tasks.Task<IndexQueryResponse> IndexQueryAsync() {
            IndexQueryRequest inValue = new IndexQueryRequest();
            return ((IDigitalStorage)(this)).IndexQueryAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        IndexComplexQueryResponse IDigitalStorage.IndexComplexQuery(IndexComplexQueryRequest request) {
            return base.Channel.IndexComplexQuery(request);
        }
        
        public string[] IndexComplexQuery() {
            IndexComplexQueryRequest inValue = new IndexComplexQueryRequest();
            IndexComplexQueryResponse retVal = ((IDigitalStorage)(this)).IndexComplexQuery(inValue);
            return retVal.IndexComplexQueryResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<IndexComplexQueryResponse> IDigitalStorage.IndexComplexQueryAsync(IndexComplexQueryRequest request) {
            return base.Channel.IndexComplexQueryAsync(request);
        }
        
        public System.Threading.Tasks.Task<IndexComplexQueryResponse> IndexComplexQueryAsync() {
            IndexComplexQueryRequest inValue = new IndexComplexQueryRequest();
            return ((IDigitalStorage)(this)).IndexComplexQueryAsync(inValue);
        }
        
        public IndexInfo GetIndexInfos() {
            return base.Channel.GetIndexInfos();
        }
        
        public System.Threading.Tasks.Task<IndexInfo> GetIndexInfosAsync() {
            return base.Channel.GetIndexInfosAsync();
        }
        
        public IndexInfo GetIndexInfosNumber(bool getDocumentsNumber) {
            return base.Channel.GetIndexInfosNumber(getDocumentsNumber);
        }
        
        public System.Threading.Tasks.Task<IndexInfo> GetIndexInfosNumberAsync(bool getDocumentsNumber) {
            return base.Channel.GetIndexInfosNumberAsync(getDocumentsNumber);
        }
        
        public Index GetIndexInfo(string index) {
            return base.Channel.GetIndexInfo(index);
        }
        
        public System.Threading.Tasks.Task<Index> GetIndexInfoAsync(string index) {
            return base.Channel.GetIndexInfoAsync(index);
        }
        
        public bool NeedsIndexUpdateVersion(string index) {
            return base.Channel.NeedsIndexUpdateVersion(index);
        }
        
        public System.Threading.Tasks.Task<bool> NeedsIndexUpdateVersionAsync(string index) {
            return base.Channel.NeedsIndexUpdateVersionAsync(index);
        }
        
        public void IndexUpdateVersion(string index) {
            base.Channel.IndexUpdateVersion(index);
        }
        
        public System.Threading.Tasks.Task IndexUpdateVersionAsync(string index) {
            return base.Channel.IndexUpdateVersionAsync(index);
        }
        
        public string GetProcessStatus(string index) {
            return base.Channel.GetProcessStatus(index);
        }
        
        public System.Threading.Tasks.Task<string> GetProcessStatusAsync(string index) {
            return base.Channel.GetProcessStatusAsync(index);
        }
        
        public double IndexFile(string indexName, string fileName, string streamFileBase64) {
            return base.Channel.IndexFile(indexName, fileName, streamFileBase64);
        }
        
        public System.Threading.Tasks.Task<double> IndexFileAsync(string indexName, string fileName, string streamFileBase64) {
            return base.Channel.IndexFileAsync(indexName, fileName, streamFileBase64);
        }
        
        public bool DeleteIndex(string indexName) {
            return base.Channel.DeleteIndex(indexName);
        }
        
        public System.Threading.Tasks.Task<bool> DeleteIndexAsync(string indexName) {
            return base.Channel.DeleteIndexAsync(indexName);
        }
        
        public bool DeleteStorage(string name, string session) {
            return base.Channel.DeleteStorage(name, session);
        }
        
        public System.Threading.Tasks.Task<bool> DeleteStorageAsync(string name, string session) {
            return base.Channel.DeleteStorageAsync(name, session);
        }
        
        public void UnLocked(string indexName) {
            base.Channel.UnLocked(indexName);
        }
        
        public System.Threading.Tasks.Task UnLockedAsync(string indexName) {
            return base.Channel.UnLockedAsync(indexName);
        }
        
        public void Locked(string indexName) {
            base.Channel.Locked(indexName);
        }
        
        public System.Threading.Tasks.Task LockedAsync(string indexName) {
            return base.Channel.LockedAsync(indexName);
        }
        
        public void UnLockedBySession(string guidSession) {
            base.Channel.UnLockedBySession(guidSession);
        }
        
        public System.Threading.Tasks.Task UnLockedBySessionAsync(string guidSession) {
            return base.Channel.UnLockedBySessionAsync(guidSession);
        }
        
        public void LockedBySession(string guidSession) {
            base.Channel.LockedBySession(guidSession);
        }
        
        public System.Threading.Tasks.Task LockedBySessionAsync(string guidSession) {
            return base.Channel.LockedBySessionAsync(guidSession);
        }
        
        public IndexMetadata GetMetadataIndex(string guid) {
            return base.Channel.GetMetadataIndex(guid);
        }
        
        public System.Threading.Tasks.Task<IndexMetadata> GetMetadataIndexAsync(string guid) {
            return base.Channel.GetMetadataIndexAsync(guid);
        }
        
        public IndexMetadata GetMetadataIndexSession(string guidSession, string guid) {
            return base.Channel.GetMetadataIndexSession(guidSession, guid);
        }
        
        public System.Threading.Tasks.Task<IndexMetadata> GetMetadataIndexSessionAsync(string guidSession, string guid) {
            return base.Channel.GetMetadataIndexSessionAsync(guidSession, guid);
        }
        
        public void SetMetadataIndex(IndexMetadata indexMetadata) {
            base.Channel.SetMetadataIndex(indexMetadata);
        }
        
        public System.Threading.Tasks.Task SetMetadataIndexAsync(IndexMetadata indexMetadata) {
            return base.Channel.SetMetadataIndexAsync(indexMetadata);
        }
        
        public void SetMetadataIndexSession(string guidSession, IndexMetadata indexMetadata) {
            base.Channel.SetMetadataIndexSession(guidSession, indexMetadata);
        }
        
        public System.Threading.Tasks.Task SetMetadataIndexSessionAsync(string guidSession, IndexMetadata indexMetadata) {
            return base.Channel.SetMetadataIndexSessionAsync(guidSession, indexMetadata);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetSecurityIndexResponse IDigitalStorage.GetSecurityIndex(GetSecurityIndexRequest request) {
            return base.Channel.GetSecurityIndex(request);
        }
        
        public IndexSecurityMember[] GetSecurityIndex(string index) {
            GetSecurityIndexRequest inValue = new GetSecurityIndexRequest();
            inValue.index = index;
            GetSecurityIndexResponse retVal = ((IDigitalStorage)(this)).GetSecurityIndex(inValue);
            return retVal.GetSecurityIndexResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetSecurityIndexResponse> IDigitalStorage.GetSecurityIndexAsync(GetSecurityIndexRequest request) {
            return base.Channel.GetSecurityIndexAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetSecurityIndexResponse> GetSecurityIndexAsync(string index) {
            GetSecurityIndexRequest inValue = new GetSecurityIndexRequest();
            inValue.index = index;
            return ((IDigitalStorage)(this)).GetSecurityIndexAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetSecurityIndexSessionResponse IDigitalStorage.GetSecurityIndexSession(GetSecurityIndexSessionRequest request) {
            return base.Channel.GetSecurityIndexSession(request);
        }
        
        public IndexSecurityMember[] GetSecurityIndexSession(string guidSession, string index) {
            GetSecurityIndexSessionRequest inValue = new GetSecurityIndexSessionRequest();
            inValue.guidSession = guidSession;
            inValue.index = index;
            GetSecurityIndexSessionResponse retVal = ((IDigitalStorage)(this)).GetSecurityIndexSession(inValue);
            return retVal.GetSecurityIndexSessionResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetSecurityIndexSessionResponse> IDigitalStorage.GetSecurityIndexSessionAsync(GetSecurityIndexSessionRequest request) {
            return base.Channel.GetSecurityIndexSessionAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetSecurityIndexSessionResponse> GetSecurityIndexSessionAsync(string guidSession, string index) {
            GetSecurityIndexSessionRequest inValue = new GetSecurityIndexSessionRequest();
            inValue.guidSession = guidSession;
            inValue.index = index;
            return ((IDigitalStorage)(this)).GetSecurityIndexSessionAsync(inValue);
        }
        
        public void SetSecurityIndex(IndexSecurityMember indexSecurity) {
            base.Channel.SetSecurityIndex(indexSecurity);
        }
        
        public System.Threading.Tasks.Task SetSecurityIndexAsync(IndexSecurityMember indexSecurity) {
            return base.Channel.SetSecurityIndexAsync(indexSecurity);
        }
        
        public void SetSecurityIndexMetadata(string guidSession, IndexSecurityMember indexSecurity) {
            base.Channel.SetSecurityIndexMetadata(guidSession, indexSecurity);
        }
        
        public System.Threading.Tasks.Task SetSecurityIndexMetadataAsync(string guidSession, IndexSecurityMember indexSecurity) {
            return base.Channel.SetSecurityIndexMetadataAsync(guidSession, indexSecurity);
        }
        
        public void DelSecurityIndex(IndexSecurityMember indexSecurity) {
            base.Channel.DelSecurityIndex(indexSecurity);
        }
        
        public System.Threading.Tasks.Task DelSecurityIndexAsync(IndexSecurityMember indexSecurity) {
            return base.Channel.DelSecurityIndexAsync(indexSecurity);
        }
        
        public void DelSecurityIndexMetadata(string guidSession, IndexSecurityMember indexSecurity) {
            base.Channel.DelSecurityIndexMetadata(guidSession, indexSecurity);
        }
        
        public System.Threading.Tasks.Task DelSecurityIndexMetadataAsync(string guidSession, IndexSecurityMember indexSecurity) {
            return base.Channel.DelSecurityIndexMetadataAsync(guidSession, indexSecurity);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetTagsIndexResponse IDigitalStorage.GetTagsIndex(GetTagsIndexRequest request) {
            return base.Channel.GetTagsIndex(request);
        }
        
        public IndexTag[] GetTagsIndex(string index) {
            GetTagsIndexRequest inValue = new GetTagsIndexRequest();
            inValue.index = index;
            GetTagsIndexResponse retVal = ((IDigitalStorage)(this)).GetTagsIndex(inValue);
            return retVal.GetTagsIndexResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetTagsIndexResponse> IDigitalStorage.GetTagsIndexAsync(GetTagsIndexRequest request) {
            return base.Channel.GetTagsIndexAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetTagsIndexResponse> GetTagsIndexAsync(string index) {
            GetTagsIndexRequest inValue = new GetTagsIndexRequest();
            inValue.index = index;
            return ((IDigitalStorage)(this)).GetTagsIndexAsync(inValue);
        }
        
        public void SetTagIndex(IndexTag indexTag) {
            base.Channel.SetTagIndex(indexTag);
        }
        
        public System.Threading.Tasks.Task SetTagIndexAsync(IndexTag indexTag) {
            return base.Channel.SetTagIndexAsync(indexTag);
        }
        
        public void DelTagIndex(IndexTag indexTag) {
            base.Channel.DelTagIndex(indexTag);
        }
        
        public System.Threading.Tasks.Task DelTagIndexAsync(IndexTag indexTag) {
            return base.Channel.DelTagIndexAsync(indexTag);
        }
        
        public void Create(string guid) {
            base.Channel.Create(guid);
        }
        
        public System.Threading.Tasks.Task CreateAsync(string guid) {
            return base.Channel.CreateAsync(guid);
        }
        
        public void CreateIndex(string guidSession, string guid, string optionalDestinyDirectory) {
            base.Channel.CreateIndex(guidSession, guid, optionalDestinyDirectory);
        }
        
        public System.Threading.Tasks.Task CreateIndexAsync(string guidSession, string guid, string optionalDestinyDirectory) {
            return base.Channel.CreateIndexAsync(guidSession, guid, optionalDestinyDirectory);
        }
        
        public bool Reindex(string index) {
            return base.Channel.Reindex(index);
        }
        
        public System.Threading.Tasks.Task<bool> ReindexAsync(string index) {
            return base.Channel.ReindexAsync(index);
        }
        
        public string getReindexStatus() {
            return base.Channel.getReindexStatus();
        }
        
        public System.Threading.Tasks.Task<string> getReindexStatusAsync() {
            return base.Channel.getReindexStatusAsync();
        }
        
        public bool IndexExists(string index) {
            return base.Channel.IndexExists(index);
        }
        
        public System.Threading.Tasks.Task<bool> IndexExistsAsync(string index) {
            return base.Channel.IndexExistsAsync(index);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetIndexTermsResponse IDigitalStorage.GetIndexTerms(GetIndexTermsRequest request) {
            return base.Channel.GetIndexTerms(request);
        }
        
        public string[] GetIndexTerms(string index) {
            GetIndexTermsRequest inValue = new GetIndexTermsRequest();
            inValue.index = index;
            GetIndexTermsResponse retVal = ((IDigitalStorage)(this)).GetIndexTerms(inValue);
            return retVal.GetIndexTermsResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetIndexTermsResponse> IDigitalStorage.GetIndexTermsAsync(GetIndexTermsRequest request) {
            return base.Channel.GetIndexTermsAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetIndexTermsResponse> GetIndexTermsAsync(string index) {
            GetIndexTermsRequest inValue = new GetIndexTermsRequest();
            inValue.index = index;
            return ((IDigitalStorage)(this)).GetIndexTermsAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetIndexTermsValuesResponse IDigitalStorage.GetIndexTermsValues(GetIndexTermsValuesRequest request) {
            return base.Channel.GetIndexTermsValues(request);
        }
        
        public string[] GetIndexTermsValues(string index, string field) {
            GetIndexTermsValuesRequest inValue = new GetIndexTermsValuesRequest();
            inValue.index = index;
            inValue.field = field;
            GetIndexTermsValuesResponse retVal = ((IDigitalStorage)(this)).GetIndexTermsValues(inValue);
            return retVal.GetIndexTermsValuesResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetIndexTermsValuesResponse> IDigitalStorage.GetIndexTermsValuesAsync(GetIndexTermsValuesRequest request) {
            return base.Channel.GetIndexTermsValuesAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetIndexTermsValuesResponse> GetIndexTermsValuesAsync(string index, string field) {
            GetIndexTermsValuesRequest inValue = new GetIndexTermsValuesRequest();
            inValue.index = index;
            inValue.field = field;
            return ((IDigitalStorage)(this)).GetIndexTermsValuesAsync(inValue);
        }
        
        public bool Optimize(string index) {
            return base.Channel.Optimize(index);
        }
        
        public System.Threading.Tasks.Task<bool> OptimizeAsync(string index) {
            return base.Channel.OptimizeAsync(index);
        }
        
        public void SetManagerIndex(string session, Index index) {
            base.Channel.SetManagerIndex(session, index);
        }
        
        public System.Threading.Tasks.Task SetManagerIndexAsync(string session, Index index) {
            return base.Channel.SetManagerIndexAsync(session, index);
        }
        
        public void GetManagerIndexByGuid(string session, string indexGuid) {
            base.Channel.GetManagerIndexByGuid(session, indexGuid);
        }
        
        public System.Threading.Tasks.Task GetManagerIndexByGuidAsync(string session, string indexGuid) {
            return base.Channel.GetManagerIndexByGuidAsync(session, indexGuid);
        }
        
        public void GetManagerIndexByAlias(string session, string alias) {
            base.Channel.GetManagerIndexByAlias(session, alias);
        }
        
        public System.Threading.Tasks.Task GetManagerIndexByAliasAsync(string session, string alias) {
            return base.Channel.GetManagerIndexByAliasAsync(session, alias);
        }
        
        public IndexManager GetManagerIndexes(string session) {
            return base.Channel.GetManagerIndexes(session);
        }
        
        public System.Threading.Tasks.Task<IndexManager> GetManagerIndexesAsync(string session) {
            return base.Channel.GetManagerIndexesAsync(session);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SearchByPageViwerResponse IDigitalStorage.SearchByPageViwer(SearchByPageViwerRequest request) {
            return base.Channel.SearchByPageViwer(request);
        }
        
        public PageViewer SearchByPageViwer(TermViewer[] terms, QueryTerm[] QueryTerms, Range[] range, PageInfo pageInfo, SortOrder sort) {
            SearchByPageViwerRequest inValue = new SearchByPageViwerRequest();
            inValue.terms = terms;
            inValue.QueryTerms = QueryTerms;
            inValue.range = range;
            inValue.pageInfo = pageInfo;
            inValue.sort = sort;
            SearchByPageViwerResponse retVal = ((IDigitalStorage)(this)).SearchByPageViwer(inValue);
            return retVal.SearchByPageViwerResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SearchByPageViwerResponse> IDigitalStorage.SearchByPageViwerAsync(SearchByPageViwerRequest request) {
            return base.Channel.SearchByPageViwerAsync(request);
        }
        
        public System.Threading.Tasks.Task<SearchByPageViwerResponse> SearchByPageViwerAsync(TermViewer[] terms, QueryTerm[] QueryTerms, Range[] range, PageInfo pageInfo, SortOrder sort) {
            SearchByPageViwerRequest inValue = new SearchByPageViwerRequest();
            inValue.terms = terms;
            inValue.QueryTerms = QueryTerms;
            inValue.range = range;
            inValue.pageInfo = pageInfo;
            inValue.sort = sort;
            return ((IDigitalStorage)(this)).SearchByPageViwerAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SearchTermsGroupByResponse IDigitalStorage.SearchTermsGroupBy(SearchTermsGroupByRequest request) {
            return base.Channel.SearchTermsGroupBy(request);
        }
        
        public string[] SearchTermsGroupBy(TermViewer[] terms) {
            SearchTermsGroupByRequest inValue = new SearchTermsGroupByRequest();
            inValue.terms = terms;
            SearchTermsGroupByResponse retVal = ((IDigitalStorage)(this)).SearchTermsGroupBy(inValue);
            return retVal.SearchTermsGroupByResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SearchTermsGroupByResponse> IDigitalStorage.SearchTermsGroupByAsync(SearchTermsGroupByRequest request) {
            return base.Channel.SearchTermsGroupByAsync(request);
        }
        
        public System.Threading.Tasks.Task<SearchTermsGroupByResponse> SearchTermsGroupByAsync(TermViewer[] terms) {
            SearchTermsGroupByRequest inValue = new SearchTermsGroupByRequest();
            inValue.terms = terms;
            return ((IDigitalStorage)(this)).SearchTermsGroupByAsync(inValue);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        SearchRankingResponse IDigitalStorage.SearchRanking(SearchRankingRequest request) {
            return base.Channel.SearchRanking(request);
        }
        
        public string[] SearchRanking(TermViewer[] terms) {
            SearchRankingRequest inValue = new SearchRankingRequest();
            inValue.terms = terms;
            SearchRankingResponse retVal = ((IDigitalStorage)(this)).SearchRanking(inValue);
            return retVal.SearchRankingResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<SearchRankingResponse> IDigitalStorage.SearchRankingAsync(SearchRankingRequest request) {
            return base.Channel.SearchRankingAsync(request);
        }
        
        public System.Threading.Tasks.Task<SearchRankingResponse> SearchRankingAsync(TermViewer[] terms) {
            SearchRankingRequest inValue = new SearchRankingRequest();
            inValue.terms = terms;
            return ((IDigitalStorage)(this)).SearchRankingAsync(inValue);
        }
        
        public void Restore() {
            base.Channel.Restore();
        }
        
        public System.Threading.Tasks.Task RestoreAsync() {
            return base.Channel.RestoreAsync();
        }
        
        public PVResultHeader SearchDocumentDSL(string guidSession, string keyword, int from, int to, string sortkeyword, bool sortAsc, SortFieldType sortFieldType, ViewType viewType) {
            return base.Channel.SearchDocumentDSL(guidSession, keyword, from, to, sortkeyword, sortAsc, sortFieldType, viewType);
        }
        
        public System.Threading.Tasks.Task<PVResultHeader> SearchDocumentDSLAsync(string guidSession, string keyword, int from, int to, string sortkeyword, bool sortAsc, SortFieldType sortFieldType, ViewType viewType) {
            return base.Channel.SearchDocumentDSLAsync(guidSession, keyword, from, to, sortkeyword, sortAsc, sortFieldType, viewType);
        }
        
        public decimal GetSumTotalField(string guidSession, string keyword, int from, int to, string sortkeyword, bool sortAsc, SortFieldType sortFieldType, ViewType viewType) {
            return base.Channel.GetSumTotalField(guidSession, keyword, from, to, sortkeyword, sortAsc, sortFieldType, viewType);
        }
        
        public System.Threading.Tasks.Task<decimal> GetSumTotalFieldAsync(string guidSession, string keyword, int from, int to, string sortkeyword, bool sortAsc, SortFieldType sortFieldType, ViewType viewType) {
            return base.Channel.GetSumTotalFieldAsync(guidSession, keyword, from, to, sortkeyword, sortAsc, sortFieldType, viewType);
        }
        
        public bool canProcessIndex(string aIndex, int aTypeProcess) {
            return base.Channel.canProcessIndex(aIndex, aTypeProcess);
        }
        
        public System.Threading.Tasks.Task<bool> canProcessIndexAsync(string aIndex, int aTypeProcess) {
            return base.Channel.canProcessIndexAsync(aIndex, aTypeProcess);
        }
        
        public PVResultHeader SearchDocumentDSLDocument(string guidSession, string keyword, int from, int to, string sortkeyword, bool sortAsc, SortFieldType sortFieldType, ViewType viewType) {
            return base.Channel.SearchDocumentDSLDocument(guidSession, keyword, from, to, sortkeyword, sortAsc, sortFieldType, viewType);
        }
        
        public System.Threading.Tasks.Task<PVResultHeader> SearchDocumentDSLDocumentAsync(string guidSession, string keyword, int from, int to, string sortkeyword, bool sortAsc, SortFieldType sortFieldType, ViewType viewType) {
            return base.Channel.SearchDocumentDSLDocumentAsync(guidSession, keyword, from, to, sortkeyword, sortAsc, sortFieldType, viewType);
        }
        
        public string ExportDocumentDSL(string guidSession, string keyword, int from, int to, string sortkeyword, bool sortAsc, SortFieldType sortFieldType, ViewType viewType, ExportDocumentDSLDocumentType documentType) {
            return base.Channel.ExportDocumentDSL(guidSession, keyword, from, to, sortkeyword, sortAsc, sortFieldType, viewType, documentType);
        }
        
        public System.Threading.Tasks.Task<string> ExportDocumentDSLAsync(string guidSession, string keyword, int from, int to, string sortkeyword, bool sortAsc, SortFieldType sortFieldType, ViewType viewType, ExportDocumentDSLDocumentType documentType) {
            return base.Channel.ExportDocumentDSLAsync(guidSession, keyword, from, to, sortkeyword, sortAsc, sortFieldType, viewType, documentType);
        }
        
        public string BackupIndex(string guidSession, string backUpPath, bool addBakFile, string configFilePath) {
            return base.Channel.BackupIndex(guidSession, backUpPath, addBakFile, configFilePath);
        }
        
        public System.Threading.Tasks.Task<string> BackupIndexAsync(string guidSession, string backUpPath, bool addBakFile, string configFilePath) {
            return base.Channel.BackupIndexAsync(guidSession, backUpPath, addBakFile, configFilePath);
        }
        
        public string ExtractZip(string guidSession, string pathSource, string restorePath) {
            return base.Channel.ExtractZip(guidSession, pathSource, restorePath);
        }
        
        public System.Threading.Tasks.Task<string> ExtractZipAsync(string guidSession, string pathSource, string restorePath) {
            return base.Channel.ExtractZipAsync(guidSession, pathSource, restorePath);
        }
        
        public string RestoreIndex(string guidSession, string sourceIndexPath) {
            return base.Channel.RestoreIndex(guidSession, sourceIndexPath);
        }
        
        public System.Threading.Tasks.Task<string> RestoreIndexAsync(string guidSession, string sourceIndexPath) {
            return base.Channel.RestoreIndexAsync(guidSession, sourceIndexPath);
        }
        
        public GetBackupRestoreStatusResponseGetBackupRestoreStatusResult GetBackupRestoreStatus(string guidSession, string guidProcess, double progress) {
            return base.Channel.GetBackupRestoreStatus(guidSession, guidProcess, progress);
        }
        
        public System.Threading.Tasks.Task<GetBackupRestoreStatusResponseGetBackupRestoreStatusResult> GetBackupRestoreStatusAsync(string guidSession, string guidProcess, double progress) {
            return base.Channel.GetBackupRestoreStatusAsync(guidSession, guidProcess, progress);
        }
        
        public string IndexMerger(string guidSession, string indexSource, string indexDestination, bool includeMetadata) {
            return base.Channel.IndexMerger(guidSession, indexSource, indexDestination, includeMetadata);
        }
        
        public System.Threading.Tasks.Task<string> IndexMergerAsync(string guidSession, string indexSource, string indexDestination, bool includeMetadata) {
            return base.Channel.IndexMergerAsync(guidSession, indexSource, indexDestination, includeMetadata);
        }
        
        public string IndexMerger_out(string guid) {
            return base.Channel.IndexMerger_out(guid);
        }
        
        public System.Threading.Tasks.Task<string> IndexMerger_outAsync(string guid) {
            return base.Channel.IndexMerger_outAsync(guid);
        }
        
        public StorageBasicInfo[] GetListStorageInfo(string guidSession) {
            return base.Channel.GetListStorageInfo(guidSession);
        }
        
        public System.Threading.Tasks.Task<StorageBasicInfo[]> GetListStorageInfoAsync(string guidSession) {
            return base.Channel.GetListStorageInfoAsync(guidSession);
        }
        
        public StorageBasicInfo[] GetListStorageInfoCached(string guidSession) {
            return base.Channel.GetListStorageInfoCached(guidSession);
        }
        
        public System.Threading.Tasks.Task<StorageBasicInfo[]> GetListStorageInfoCachedAsync(string guidSession) {
            return base.Channel.GetListStorageInfoCachedAsync(guidSession);
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        GetDocumentFieldValuesResponse IDigitalStorage.GetDocumentFieldValues(GetDocumentFieldValuesRequest request) {
            return base.Channel.GetDocumentFieldValues(request);
        }
        
        public string[][] GetDocumentFieldValues(string guidSession, string keyField, string[] keyValueList, string[] fieldList) {
            GetDocumentFieldValuesRequest inValue = new GetDocumentFieldValuesRequest();
            inValue.guidSession = guidSession;
            inValue.keyField = keyField;
            inValue.keyValueList = keyValueList;
            inValue.fieldList = fieldList;
            GetDocumentFieldValuesResponse retVal = ((IDigitalStorage)(this)).GetDocumentFieldValues(inValue);
            return retVal.GetDocumentFieldValuesResult;
        }
        
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<GetDocumentFieldValuesResponse> IDigitalStorage.GetDocumentFieldValuesAsync(GetDocumentFieldValuesRequest request) {
            return base.Channel.GetDocumentFieldValuesAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetDocumentFieldValuesResponse> GetDocumentFieldValuesAsync(string guidSession, string keyField, string[] keyValueList, string[] fieldList) {
            GetDocumentFieldValuesRequest inValue = new GetDocumentFieldValuesRequest();
            inValue.guidSession = guidSession;
            inValue.keyField = keyField;
            inValue.keyValueList = keyValueList;
            inValue.fieldList = fieldList;
            return ((IDigitalStorage)(this)).GetDocumentFieldValuesAsync(inValue);
        }
        
        public MetadataField[] GetDocFieldsUniqueInPeriod(string guidSession, string[] fieldList, string query) {
            return base.Channel.GetDocFieldsUniqueInPeriod(guidSession, fieldList, query);
        }
        
        public System.Threading.Tasks.Task<MetadataField[]> GetDocFieldsUniqueInPeriodAsync(string guidSession, string[] fieldList, string query) {
            return base.Channel.GetDocFieldsUniqueInPeriodAsync(guidSession, fieldList, query);
        }
        
        public string[] GetDocFieldsInPeriod(string guidSession, string fieldName, string query, int fromDoc, int toDoc) {
            return base.Channel.GetDocFieldsInPeriod(guidSession, fieldName, query, fromDoc, toDoc);
        }
        
        public System.Threading.Tasks.Task<string[]> GetDocFieldsInPeriodAsync(string guidSession, string fieldName, string query, int fromDoc, int toDoc) {
            return base.Channel.GetDocFieldsInPeriodAsync(guidSession, fieldName, query, fromDoc, toDoc);
        }
        
        public string[] GetUsuariosResponsables(string guidSession, int limite) {
            return base.Channel.GetUsuariosResponsables(guidSession, limite);
        }
        
        public System.Threading.Tasks.Task<string[]> GetUsuariosResponsablesAsync(string guidSession, int limite) {
            return base.Channel.GetUsuariosResponsablesAsync(guidSession, limite);
        }
        
        public virtual System.Threading.Tasks.Task OpenAsync() {
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
        
        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.BasicHttpBinding_IDigitalStorage)) {
                System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = int.MaxValue;
                result.AllowCookies = true;
                return result;
            }
            throw new System.InvalidOperationException(string.Format("No se pudo encontrar un punto de conexión con el nombre \"{0}\".", endpointConfiguration));
        }
        
        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.BasicHttpBinding_IDigitalStorage)) {
                return new System.ServiceModel.EndpointAddress("http://127.0.0.1:9080/saci/digitalstorage");
            }
            throw new System.InvalidOperationException(string.Format("No se pudo encontrar un punto de conexión con el nombre \"{0}\".", endpointConfiguration));
        }
        
        private static System.ServiceModel.Channels.Binding GetDefaultBinding() {
            return DigitalStorageClient.GetBindingForEndpoint(EndpointConfiguration.BasicHttpBinding_IDigitalStorage);
        }
        
        private static System.ServiceModel.EndpointAddress GetDefaultEndpointAddress() {
            return DigitalStorageClient.GetEndpointAddress(EndpointConfiguration.BasicHttpBinding_IDigitalStorage);
        }
        
        public enum EndpointConfiguration {
            
            BasicHttpBinding_IDigitalStorage,
        }
    }
}

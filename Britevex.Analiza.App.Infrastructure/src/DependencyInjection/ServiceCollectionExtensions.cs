/*
 * Registers every service below the UI in one pass: configuration, option objects bound from
 * configuration sections, the SQLite DbContext, the ADD/SACI services chosen by platform and
 * registry, login and encryption, HTTP clients for the cloud APIs, and the póliza, synchronization
 * and file pipelines. BindOptions registers each bound options object as its concrete type, and
 * the caller registers that same instance again under its interface, so both resolve to one
 * object. AddOptions and DbOptions are kept in locals because the registry probe and the DbContext
 * setup read them during registration, before the container exists.
 */
using Britevex.Analiza.App.Application;
using Britevex.Analiza.App.Application.ApiAnaliza;
using Britevex.Analiza.App.Application.ApiDatalake;
using Britevex.Analiza.App.Application.Auth;
using Britevex.Analiza.App.Application.Contabilidad;
using Britevex.Analiza.App.Application.Contabilidad.Descubrimiento;
using Britevex.Analiza.App.Application.Files;
using Britevex.Analiza.App.Application.Integrations;
using Britevex.Analiza.App.Application.Security;
using Britevex.Analiza.App.Application.Services;
using Britevex.Analiza.App.Application.Synchronization;
using Britevex.Analiza.App.Application.Validations;
using Britevex.Analiza.App.Application.Interop;
using Britevex.Analiza.App.Application.Sesiones;
using Britevex.Analiza.App.Data;
using Britevex.Analiza.App.Data.Config.Defaults;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Abstractions.Data;
using Britevex.Analiza.App.Domain.Abstractions.Files;
using Britevex.Analiza.App.Domain.Abstractions.Validations;
using Britevex.Analiza.App.Domain.Config;
using Britevex.Analiza.App.Infrastructure.Security;
using Britevex.Analiza.App.Infrastructure.Servers;
using Britevex.GarbeDor.EvtBus;
using Britevex.GarbeDor.EvtBus.Abstractions;
using GraphQL.Client.Abstractions;
using GraphQL.Client.Http;
using GraphQL.Client.Serializer.Newtonsoft;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace Britevex.Analiza.App.Infrastructure.DependencyInjection;

/// <summary>
/// Composition root of everything below the UI; the App and the tests build the container through it.
/// </summary>
public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddBritevexAnaliza(this IServiceCollection services, IConfiguration configuration)
    {
        // Configuración
        services.AddSingleton(configuration);
        // The cast throws InvalidCastException at registration if the supplied IConfiguration is
        // not an IConfigurationRoot; registering both lets consumers such as MainViewModel ask for
        // IConfigurationRoot.
        services.AddSingleton((IConfigurationRoot)configuration);

        // Opciones: sección con el nombre de la clase, como clase y como interfaz
        services.AddSingleton<IApiAnalizaOptions>(BindOptions<ApiAnalizaOptions>(services, configuration));
        var addOptions = BindOptions<AddOptions>(services, configuration);
        services.AddSingleton<IAddOptions>(addOptions);
        var schedulerOptions = BindOptions<SchedulerOptions>(services, configuration);
        // The fallback builds the value from the raw string at key
        // SchedulerOptions:CompaniesXmlEnLinea when binding left the property null; the indexer
        // returns null if the key is absent.
        schedulerOptions.CompaniesXmlEnLinea ??= new CompaniesXmlEnLinea(configuration[$"{nameof(SchedulerOptions)}:{nameof(SchedulerOptions.CompaniesXmlEnLinea)}"]);
        services.AddSingleton<ISchedulerOptions>(schedulerOptions);
        services.AddSingleton<IXmlEnLineaOptions>(BindOptions<XmlEnLineaOptions>(services, configuration));
        var dbOptions = BindOptions<DbOptions>(services, configuration);
        services.AddSingleton<IDbOptions>(dbOptions);
        // The result is discarded, so these options are registered only as the concrete
        // CfdiUuidSyncOptions, and they are read from CfdiUuidSyncOptions.SectionName rather than
        // from the class name.
        BindOptions<CfdiUuidSyncOptions>(services, configuration, CfdiUuidSyncOptions.SectionName);

        // Datos: SQLite (sin AnalizaDatabaseName, el contexto usa su archivo por defecto)
        services.AddDbContext<BritevexAnalizaDbContext>(options =>
        {
            // The name goes into the connection string verbatim; Cache=Shared lets connections
            // within the process share one SQLite cache.
            if (!string.IsNullOrEmpty(dbOptions.AnalizaDatabaseName))
                options.UseSqlite($"DataSource={dbOptions.AnalizaDatabaseName}; Cache=Shared");
        });
        services.AddScoped<IUnitOfWorkAnaliza, UnitOfWorkAnaliza>();

        // ADD / SACI: sin registro de Windows (o sin la llave de SACI) se usa FakeSaciService (localhost:9080)
        if (OperatingSystem.IsWindows() && new RegistryService(addOptions).GetDirectorioBasePath() != null)
        {
            // The RegistryService built in the condition only probes the registry with addOptions;
            // the registered one is a fresh scoped instance. In the else branch IRegistryService
            // is not registered, so anything that requires it cannot be resolved there.
            services.AddScoped<IRegistryService, RegistryService>();
            services.AddScoped<ISaciService, SaciService>();
        }
        else
        {
            services.AddScoped<ISaciService, FakeSaciService>();
        }
        services.AddScoped<IDbConfigService, DbConfigService>();
        // AddHttpClient registers these typed clients as transient, each with a client from the
        // HttpClientFactory.
        services.AddHttpClient<IAddDocumentService, AddDocumentService>();
        services.AddHttpClient<IAddSecurityService<string>, AddSecurityService>();
        services.AddScoped<IAddDigitalStorageService, AddDigitalStorageService>();
        services.AddScoped<IAddCompaniesService, AddCompaniesService>();

        // Infraestructura: servidor local del inicio de sesión, cifrado (llave e IV de las variables AI / AII), bus de eventos
        services.AddSingleton<IHttpServer, HttpServer>();
        // Being transient, each resolution reads the two environment variables again.
        services.AddTransient<IAesCipher>(_ => new AesEncryptor(Environment.GetEnvironmentVariable("AI"), Environment.GetEnvironmentVariable("AII")));
        services.AddSingleton<IEventBus, EventBus>();

        // Inicio de sesión: AuthConfig sobre AuthConfigDefaults, usuario (uno por programa), renovación del token, sesión en SQLite
        services.AddSingleton<IAuthConfig>(_ => new AuthConfig(configuration, AuthConfigDefaults.GetAll()));
        services.AddSingleton<LoginUser>();
        // Forwarding through the factory makes LoginUser and ILoginUser resolve to the same single
        // instance; mapping ILoginUser straight to LoginUser would create a second singleton.
        services.AddSingleton<ILoginUser>(sp => sp.GetRequiredService<LoginUser>());
        services.AddTransient<ITokenService, TokenService>();
        services.AddScoped<ISessionService, SesionService>();

        // Nube: API de Analiza, descargas JIT y pólizas sobre ApiUrlBase; datalake GraphQL; S3, ZIPs y apoyo
        void ApiUrlBase(IServiceProvider sp, HttpClient client) => client.BaseAddress = new Uri(sp.GetRequiredService<IApiAnalizaOptions>().ApiUrlBase);
        // ApiUrlBase runs for every client the factory builds, so a null or relative ApiUrlBase
        // makes the Uri constructor throw when one of these three clients is first resolved.
        services.AddHttpClient<IBritevexAnalizaApiClient, BritevexAnalizaApiClient>(ApiUrlBase);
        services.AddHttpClient<IDownloadJitClient, DownloadJitClient>(ApiUrlBase);
        services.AddSingleton<IPolizaTransportPolicy, PolizaTransportPolicy>();
        services.AddHttpClient<IPolizaApiClient, PolizaApiClient>(ApiUrlBase);
        // The endpoint is read when the singleton is first resolved, not at registration.
        services.AddSingleton<IGraphQLClient>(_ => new GraphQLHttpClient(configuration["ApiDatalakeOptions:GraphQLEndpoint"], new NewtonsoftJsonSerializer()));
        services.AddScoped<IBritevexDatalakeApiClient, BritevexDatalakeApiClient>();
        services.AddSingleton<IS3Downloader, S3Downloader>();
        services.AddSingleton<IZipAggregationService, ZipAggregationService>();
        services.AddSingleton<ISyncThrottlingService, SyncThrottlingService>();
        services.AddTransient<IEncryptionService, EncryptionService>();
        services.AddScoped<IGetCompanies, GetMasterPortalCompanies>();
        services.AddScoped<IFilesUploadedService, FilesUploadedLocalService>();
        // With two registrations, resolving IFilesUploadedService alone returns
        // FilesUploadedRemoteService, the last one, while IEnumerable<IFilesUploadedService>
        // yields both in registration order.
        services.AddScoped<IFilesUploadedService, FilesUploadedRemoteService>();
        services.AddScoped<IAddService, AddService>();

        // Pólizas: barrido del Datalake por empresa vinculada → lotes en el Outbox → drainer al API
        services.AddHttpClient<ICfdiUuidSyncClient, CfdiUuidSyncClient>();
        services.AddHttpClient<IAddPolizaService, AddPolizaService>();
        services.AddScoped<IPolizaIndiceProvider, PolizaIndiceProvider>();
        services.AddScoped<IPolizaCoberturaTracker, PolizaCoberturaTracker>();
        services.AddScoped<IPolizaDiscoveryStrategy, IndicePolizaDiscoveryStrategy>();
        services.AddScoped<IPolizaVinculacionProvider, PolizaVinculacionProvider>();
        services.AddScoped<IPolizaOutboxService, PolizaOutboxService>();
        services.AddScoped<IPolizaBatchService, PolizaBatchService>();
        services.AddScoped<ICfdiSyncService, CfdiSyncService>();
        services.AddScoped<PolizaSweepOrchestrator>();
        services.AddScoped<PolizaOutboxDrainer>();
        // Within one scope, PolizaOutboxDrainer and IPolizaOutboxDrainer resolve to the same
        // instance through this forwarding.
        services.AddScoped<IPolizaOutboxDrainer>(sp => sp.GetRequiredService<PolizaOutboxDrainer>());

        // Sincronización: conciliación ADD ⇄ nube y sus jobs (AddSynchronizationLockService es estático; IZipAggregationService arriba)
        services.AddScoped<ISynchronizationService, SynchronizationService>();
        services.AddScoped<ICompanySynchronizationJob, CompanySynchronizationJob>();
        services.AddScoped<IPendingSyncJobsWorker, PendingSyncJobsWorker>();
        services.AddScoped<ISynchronizationJob, SynchronizationJob>();

        // Archivos: configuración del escáner, escaneo de carpetas y de XML en Línea, validación, carga (ZIP / archivo), fin de proceso y última carga
        services.AddSingleton<IConfiguracionesService, ConfiguracionesService>();
        services.AddSingleton<IXmlEnLineaService, XmlEnLineaService>();
        services.AddScoped<IScannerFilesJob, ScannerFilesJob>();
        services.AddScoped<IPreprocessingFileService, PreprocessingFileService>();
        services.AddScoped<IXmlEnLineaScanFilesService, XmlEnLineaScanFilesService>();
        services.AddScoped<IFileOperationsService, FileOperationsService>();
        services.AddScoped<IMetadataFileService, MetadataFileService>();
        services.AddScoped<IValidationFileService, ValidationFileService>();
        services.AddScoped<IDocumentValidation, DocumentValidation>();
        services.AddScoped<ICFDIValidation, CFDIValidation>();
        services.AddScoped<IAnexo24Validation, Anexo24Validation>();
        services.AddScoped<IUploadFileService, UploadFileService>();
        services.AddScoped<IUploadZipService, UploadZipService>();
        services.AddScoped<IEndProcessingFileService, EndProcessingFileService>();
        services.AddScoped<IGetLastFilesUploaded, GetLastFilesUploaded>();
        services.AddScoped<IGetLastUploadExecutionSummary, GetLastUploadExecutionSummary>();

        return services;
    }

    /// <summary>
    /// Example: with sectionName null, BindOptions&lt;DbOptions&gt; reads section "DbOptions"; with
    /// a name given, that section is used instead.
    /// </summary>
    private static T BindOptions<T>(IServiceCollection services, IConfiguration configuration, string sectionName = null) where T : class, new()
    {
        // Get<T> returns null when the section is missing or empty, so new T() supplies default
        // values instead of registering null.
        var options = configuration.GetSection(sectionName ?? typeof(T).Name).Get<T>() ?? new T();
        services.AddSingleton(options);
        return options;
    }
}

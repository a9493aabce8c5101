/*
 * Runs the file-scanning job end to end through the same service container the app builds, with
 * every registered hosted service started in InitializeAsync and stopped in DisposeAsync. Each
 * test first saves scheduler options that point at folders under a temporary root (Configurar),
 * then writes input files and calls Ejecutar. Tests that expect finished files then wait on _fin,
 * because end processing runs on background jobs after the scan call has returned. Results are
 * read back from three places: the metadata repository keyed by file name (Archivos), the folders
 * on disk, and the ProcessingFileEvent statuses that the bus subscription appends to _eventos.
 */
using System.Collections.Concurrent;
using System.IO.Compression;
using Britevex.Analiza.App.Application.Auth;
using Britevex.Analiza.App.Application.Events;
using Britevex.Analiza.App.Domain;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.App.Domain.Abstractions.Data;
using Britevex.Analiza.App.Domain.Auth;
using Britevex.Analiza.App.Domain.Config;
using Britevex.Analiza.App.Domain.Dtos;
using Britevex.Analiza.App.Domain.Entities;
using Britevex.Analiza.App.Domain.Enumerations;
using Britevex.Analiza.App.Infrastructure.DependencyInjection;
using Britevex.Analiza.Tests.Cloud;
using Britevex.Analiza.Tests.Support;
using Britevex.GarbeDor.EvtBus.Abstractions;
using LiteDB;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace Britevex.Analiza.Tests.Files;

[CollectionDefinition(nameof(ScannerFilesTests), DisableParallelization = true)]
public class ScannerFilesCollection;

/// <summary>
/// The "ScannerFiles" job through the container as the App starts it (AddBritevexAnalizaHost: its Hangfire server runs
/// the per-file end-processing jobs), the cloud on the stand-in (127.0.0.1:9080). Alone in its collection because
/// Hangfire's BackgroundJob works on the process-wide JobStorage.Current.
/// </summary>
[Collection(nameof(ScannerFilesTests))]
public sealed class ScannerFilesTests : IAsyncLifetime
{
    /// <summary>
    /// The license appears both in the identity claim and on each company, so the signed-in user
    /// and the two companies share one license.
    /// </summary>
    private const string License = "7a1e5b3c-2d4f-4a6b-8c9d-0e1f2a3b4c5d";
    /// <summary>
    /// Propia is the company the user owns and selects. Administrada is the company the user
    /// reaches through a role. Files are sorted to a tenant by which of these RFCs they carry.
    /// </summary>
    private const string Propia = "EKU9003173C9", Administrada = "XIA190128J61";

    /// <summary>
    /// Supplies the configuration and database path. It is disposed last in DisposeAsync, after the
    /// container that uses it.
    /// </summary>
    private readonly AppContainerFixture _app = new();
    private readonly ServiceProvider _services;
    /// <summary>
    /// Holds every IHostedService the container registers, not only Hangfire's. The list is taken
    /// once so that start and stop run over the same instances.
    /// </summary>
    private readonly List<IHostedService> _hangfire;
    /// <summary>
    /// A fresh temporary folder for each test instance. DisposeAsync deletes it recursively, with
    /// every folder the job created under it.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory("britevex-escaneo-").FullName;
    /// <summary>
    /// The bus handlers enqueue here, and they are not bound to the test's thread, so a concurrent
    /// queue is used. Each entry pairs the event with its status name, taken from the arguments.
    /// </summary>
    private readonly ConcurrentQueue<(ProcessingFileEvent Evento, string Estado)> _eventos = new();
    /// <summary>
    /// RunContinuationsAsynchronously keeps the awaiting test from resuming inline inside the bus
    /// handler that completes it.
    /// </summary>
    private readonly TaskCompletionSource _fin = new(TaskCreationOptions.RunContinuationsAsynchronously);
    /// <summary>
    /// Null until Configurar runs. After that it holds the options exactly as they were saved.
    /// </summary>
    private SchedulerOptions _opciones;

    public ScannerFilesTests()
    {
        _services = new ServiceCollection().AddLogging().AddBritevexAnalizaHost(_app.Configuration).BuildServiceProvider();
        _hangfire = _services.GetServices<IHostedService>().ToList();

        // As the sign-in and the company list leave the user: owner of one company, admin of another.
        var usuario = _services.GetRequiredService<LoginUser>();
        // Gives the user an ID token and a license claim, as sign-in would leave them.
        usuario.IdentidadBritevex = new IdentityBritevex
        {
            IdToken = "id-token-de-prueba",
            Claims = [new IdentityBritevexClaim { Key = "extension_LicenseID", Value = License }]
        };
        usuario.Companies =
        [
            new DtoCompany { Rfc = Propia, LicenseId = License, IsOwner = true },
            new DtoCompany { Rfc = Administrada, LicenseId = License, RoleId = "d83be32e-3968-403c-895c-2bec91172851" }
        ];
        // The owned company is the selected one.
        usuario.SelectedCompany = usuario.Companies[0];

        var bus = _services.GetRequiredService<IEventBus>();
        // The second handler argument is cast to ProcessingFileEventArgs, so a differently typed
        // argument would throw inside the handler.
        bus.Subscribe<ProcessingFileEvent>((e, a) => { _eventos.Enqueue((e, ((ProcessingFileEventArgs)a).Status.Name)); return Task.CompletedTask; });
        // Only the first EndProcessingFileEvent completes _fin; TrySetResult ignores the later
        // ones. A second run in the same test therefore cannot be awaited through _fin.
        bus.Subscribe<EndProcessingFileEvent>((_, _) => { _fin.TrySetResult(); return Task.CompletedTask; });
    }

    /// <summary>
    /// Spreads the parts after the root. For example, Ruta("Descargados", Propia) gives the root,
    /// then Descargados, then the RFC.
    /// </summary>
    private string Ruta(params string[] partes) => Path.Combine([_root, .. partes]);

    // The Configuraciones screen: folders chosen and saved through the configuration service.
    private async Task Configurar(Action<SchedulerOptions> cambios = null)
    {
        // The Cron check shows that, before the first save, the options are read with their
        // default taken from configuration.
        var configuraciones = _services.GetRequiredService<IConfiguracionesService>();
        _opciones = await configuraciones.GetSchedulerOptionsAsync();
        Assert.Equal(_app.Configuration["SchedulerOptions:Cron"], _opciones.Cron);
        _opciones.ScanPathInput = Ruta("Entrada");
        _opciones.ScanPathProcessing = Ruta("Procesando");
        _opciones.ScanPathOutput = Ruta("Salida");
        cambios?.Invoke(_opciones);
        Assert.True(await configuraciones.SaveSchedulerOptionsAsync(_opciones));
        // Only the input and processing folders are created here. The output folder and its
        // Erroneos subfolder are left to the job, and the assertions check files inside them.
        Directory.CreateDirectory(_opciones.ScanPathInput);
        Directory.CreateDirectory(_opciones.ScanPathProcessing);
    }

    /// <summary>
    /// Every CFDI gets the same date and amount and a new UUID unless one is passed. Only the RFCs
    /// and the stamp flag vary between files.
    /// </summary>
    private static string Cfdi(string emisor, string receptor, bool timbrado = true, string uuid = null) =>
        Cfdis.Xml(uuid ?? Cfdis.NewUuid(), emisor, receptor, new DateTime(2022, 3, 15, 10, 0, 0), 116m, timbrado);

    private async Task Ejecutar()
    {
        // A new scope for each run, so scoped services such as the unit of work are not shared
        // between runs.
        using var scope = _services.CreateScope();
        await scope.ServiceProvider.GetRequiredService<IScannerFilesJob>().ScanFilesInputPathAsync();
    }

    private async Task<Dictionary<string, MetadataFile>> Archivos()
    {
        using var scope = _services.CreateScope();
        // ToDictionary throws on a repeated name, so reading the files this way also checks that
        // there is one metadata row per file name.
        return (await scope.ServiceProvider.GetRequiredService<IUnitOfWorkAnaliza>().MetadataFileRepository.GetAllAsync()).ToDictionary(a => a.Name);
    }

    [Fact]
    public async Task ScannerFiles_ValidatesZipsUploadsAndMovesEachFile_ThenShowsTheRun()
    {
        await Configurar();
        var entrada = _opciones.ScanPathInput;
        // Known UUIDs let the zip entries be found by name in the results.
        var (uuidA, uuidB) = (Guid.NewGuid().ToString(), Guid.NewGuid().ToString());
        // Outcomes: propia.xml has an owned issuer and ends Listo; ajena.xml matches neither
        // company's RFC; sintimbre.xml is unstamped.
        File.WriteAllText(Path.Combine(entrada, "propia.xml"), Cfdi(Propia, "XAXX010101000"));
        File.WriteAllText(Path.Combine(entrada, "ajena.xml"), Cfdi("AAA010101AAA", "XAXX010101000"));
        File.WriteAllText(Path.Combine(entrada, "sintimbre.xml"), Cfdi(Propia, "XAXX010101000", timbrado: false));
        // A balance document for Propia, expected to be typed Anexo24. The random account number
        // keeps each run's content distinct.
        File.WriteAllText(Path.Combine(entrada, "balanza.xml"), $"""
            <?xml version="1.0" encoding="utf-8"?>
            <BCE:Balanza xmlns:BCE="http://www.sat.gob.mx/esquemas/ContabilidadE/1_3/BalanzaComprobacion" Version="1.3" RFC="{Propia}" Mes="03" Anio="2022" TipoEnvio="N">
              <BCE:Ctas NumCta="{Guid.NewGuid():N}" SaldoIni="0.00" Debe="100.00" Haber="0.00" SaldoFin="100.00" />
            </BCE:Balanza>
            """);
        // A .txt file at the top level is expected to stay in the input folder with no record.
        File.WriteAllText(Path.Combine(entrada, "notas.txt"), "no es un comprobante");
        File.WriteAllBytes(Path.Combine(entrada, "vacio.xml"), []);
        using (var zip = ZipFile.Open(Path.Combine(entrada, "paquete.zip"), ZipArchiveMode.Create))
        {
            // Inside the zip, uuidA has Administrada as receiver and uuidB has it as issuer. Both
            // entries are expected to end Listo.
            using (var w = new StreamWriter(zip.CreateEntry($"{uuidA}.xml").Open())) w.Write(Cfdi("AAA010101AAA", Administrada, uuid: uuidA));
            using (var w = new StreamWriter(zip.CreateEntry($"{uuidB}.xml").Open())) w.Write(Cfdi(Administrada, "XAXX010101000", uuid: uuidB));
        }

        await Ejecutar();
        // Waits at most 60 seconds. On timeout WaitAsync throws and the test fails.
        await _fin.Task.WaitAsync(TimeSpan.FromSeconds(60));

        var salida = _opciones.ScanPathOutput;
        var archivos = await Archivos();
        var listos = new[] { "propia.xml", "balanza.xml", $"{uuidA}.xml", $"{uuidB}.xml" };
        var erroneos = new Dictionary<string, string>
        {
            ["ajena.xml"] = ValidationConstants.CFDI_RFCS_ARE_NOT_IN_COMPANIES,
            ["sintimbre.xml"] = ValidationConstants.CFDI_IS_NOT_STAMPED,
            ["vacio.xml"] = ValidationConstants.COMMONS_EMPTY_FILE
        };
        // Seven records: four Listo and three Erroneo. Neither the zip nor notas.txt gets a record
        // of its own.
        Assert.Equal(listos.Concat(erroneos.Keys).Order(), archivos.Keys.Order());
        foreach (var nombre in listos)
        {
            Assert.Equal(FileStatus.Listo, archivos[nombre].Status);
            Assert.True(File.Exists(Path.Combine(salida, nombre)), nombre);
        }
        foreach (var (nombre, error) in erroneos)
        {
            Assert.Equal((FileStatus.Erroneo, error), (archivos[nombre].Status, archivos[nombre].ErrorMessage));
            // Failed files go to an Erroneos subfolder of the output folder.
            Assert.True(File.Exists(Path.Combine(salida, "Erroneos", nombre)), nombre);
        }
        Assert.Equal((FileType.Anexo24, Propia), (archivos["balanza.xml"].FileType, archivos["balanza.xml"].TenantId));
        // A zip entry records the zip's name and takes the tenant from the company RFC it carries.
        Assert.Equal((FileType.Cfdi, Administrada, "paquete.zip"), (archivos[$"{uuidA}.xml"].FileType, archivos[$"{uuidA}.xml"].TenantId, archivos[$"{uuidA}.xml"].ZipName));
        Assert.True(File.Exists(Path.Combine(salida, "paquete.zip")));
        // Only the ignored text file remains in the input folder, and the processing folder is
        // empty.
        Assert.Equal(["notas.txt"], Directory.GetFiles(entrada).Select(Path.GetFileName));
        Assert.Empty(Directory.GetFiles(_opciones.ScanPathProcessing));
        // The zip is kept under its own name, and no other zip is left in the output folder.
        Assert.Empty(Directory.GetFiles(salida, "*.zip").Where(z => Path.GetFileName(z) != "paquete.zip"));

        // The Gestor XML screen: last batch and its summary.
        using (var scope = _services.CreateScope())
        {
            var ultimos = await scope.ServiceProvider.GetRequiredService<IGetLastFilesUploaded>().ExecuteAsync();
            Assert.Equal(archivos.Keys.Order(), ultimos.Select(u => u.Archivo).Order());
            Assert.Equal("Listo", ultimos.Single(u => u.Archivo == "propia.xml").Estado);
            var resumen = await scope.ServiceProvider.GetRequiredService<IGetLastUploadExecutionSummary>().ExecuteAsync();
            // Seven in total: four Listo, three Erroneo and none in any other status.
            Assert.Equal((7, 4, 3, 0), (resumen.Totales, resumen.Listo, resumen.Erroneo, resumen.OtroEstatus));
            Assert.NotNull(resumen.FechaCarga);
        }

        // The status bar: waiting, then per file preprocessing, processing and processed, and waiting again at the end.
        var estados = _eventos.Select(e => e.Estado).ToList();
        var (pre, pro, fin) = (ProcessingFileStatus.Preprocessing.Name, ProcessingFileStatus.Processing.Name, ProcessingFileStatus.Processed.Name);
        Assert.Equal(ProcessingFileStatus.OnWait.Name, estados[0]);
        // If the order check fails, the message lists the full sequence of statuses.
        Assert.True(estados.IndexOf(pre) < estados.IndexOf(pro) && estados.LastIndexOf(pre) < estados.IndexOf(fin), string.Join(",", estados));
        // One Processed status for each of the four Listo files.
        Assert.Equal(listos.Length, estados.Count(s => s == fin));
        Assert.Equal(ProcessingFileStatus.OnWait.Name, estados[^1]);
        // Processed is the last status before the final OnWait.
        Assert.Equal(fin, estados.Last(s => s != ProcessingFileStatus.OnWait.Name));
    }

    [Fact]
    public async Task ScannerFiles_ABrokenZipOrANonXmlEntry_EndsInErroneos_AndTheRunGoesOn()
    {
        await Configurar();
        var entrada = _opciones.ScanPathInput;
        // A text file with a .zip name, so opening it as a zip fails.
        File.WriteAllText(Path.Combine(entrada, "roto.zip"), "no es un zip");
        using (var zip = ZipFile.Open(Path.Combine(entrada, "mixto.zip"), ZipArchiveMode.Create))
        using (var w = new StreamWriter(zip.CreateEntry("leeme.txt").Open())) w.Write("no es un comprobante");

        await Ejecutar();

        var archivos = await Archivos();
        // The broken zip is recorded under its own name. The zip that opened is recorded only
        // through its non-XML entry, so mixto.zip has no record.
        Assert.Equal(["leeme.txt", "roto.zip"], archivos.Keys.Order());
        foreach (var nombre in archivos.Keys)
        {
            Assert.Equal(FileStatus.Erroneo, archivos[nombre].Status);
            Assert.True(File.Exists(Path.Combine(_opciones.ScanPathOutput, "Erroneos", nombre)), nombre);
        }
        // This test does not wait on _fin. Every input file has already left the input folder once
        // the scan call returns.
        Assert.Empty(Directory.GetFiles(entrada));
    }

    [Fact]
    public async Task XmlEnLinea_CompanyFolder_IsTakenOnce_AndSkippedByItsHashNextRun()
    {
        // XML en Línea installed, with its LiteDB company list; the Configuraciones screen selects the company.
        var opciones = _services.GetRequiredService<IXmlEnLineaOptions>();
        // An empty file is written at the executable path. ExistsXmlEnLinea's result is then
        // stored with the options.
        opciones.ExecutablePath = Ruta("XmlEnLinea.exe");
        opciones.CompaniesDbSource = $"Filename={Ruta("Companies.db")}";
        File.WriteAllText(opciones.ExecutablePath, "");
        var descargados = Directory.CreateDirectory(Ruta("Descargados", Propia)).FullName;
        // Seeds the LiteDB company list with one company whose download folder is the one just
        // created.
        using (var db = new LiteDatabase(opciones.CompaniesDbSource))
            db.GetCollection<CompanyXmlEnLinea>("Companies").Insert(new CompanyXmlEnLinea { RFC = Propia, LicenseId = License, RutaDescargados = descargados });
        var xmlEnLinea = _services.GetRequiredService<IXmlEnLineaService>();
        var empresas = await xmlEnLinea.GetCompaniesXmlEnLineaAsync();
        // Selecting the single company is what makes its folder part of the scan once the options
        // are saved.
        empresas.Single().IsSelected = true;
        // A tuple assignment sets the existence flag, turns on XML en Línea scanning and stores
        // the company list with its selection.
        await Configurar(o => (o.ExistsXmlEnLinea, o.EnabledScanXmlEnLinea, o.CompaniesXmlEnLinea) = (xmlEnLinea.ExistsXmlEnLinea(), true, empresas));
        File.WriteAllText(Path.Combine(descargados, "descargado.xml"), Cfdi("AAA010101AAA", Propia));

        await Ejecutar();
        await _fin.Task.WaitAsync(TimeSpan.FromSeconds(60));

        var archivo = (await Archivos()).Values.Single();
        Assert.Equal(("descargado.xml", FileStatus.Listo, Propia), (archivo.Name, archivo.Status, archivo.TenantId));
        // A copy is processed: the original stays, the copy ends in its final path (the processing folder).
        Assert.True(File.Exists(Path.Combine(descargados, "descargado.xml")));
        Assert.True(File.Exists(Path.Combine(_opciones.ScanPathProcessing, "descargado.xml")));
        using (var scope = _services.CreateScope())
            Assert.Equal(archivo.Hash, (await scope.ServiceProvider.GetRequiredService<IUnitOfWorkAnaliza>().IntegrationFileRepository.GetAllAsync()).Single().Hash);

        // Clears the events so only the second run's events remain. _fin is already complete, so
        // the second run is awaited only through Ejecutar.
        _eventos.Clear();
        await Ejecutar();

        Assert.DoesNotContain(_eventos, e => e.Evento.MetadataFile?.Name == "descargado.xml");
        // Still a single record: the second run added no row for the already-taken file.
        Assert.Single(await Archivos());
    }

    public async Task InitializeAsync()
    {
        foreach (var servicio in _hangfire)
            await servicio.StartAsync(CancellationToken.None);
    }

    public async Task DisposeAsync()
    {
        // Stops the same services InitializeAsync started, before the provider they came from is
        // disposed.
        foreach (var servicio in _hangfire)
            await servicio.StopAsync(CancellationToken.None);
        await _services.DisposeAsync();
        _app.Dispose();
        // Deletes the scheduler options file kept beside the database, which
        // SaveSchedulerOptionsAsync is expected to have written.
        File.Delete(Path.ChangeExtension(_app.DatabasePath, ".SchedulerOptions.json"));
        Directory.Delete(_root, true);
    }
}

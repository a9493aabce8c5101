/*
 * Checks how SaciService reads its client configuration: a stub IRegistryService sends every
 * lookup to a per-test temp folder, WriteConfig puts an XML file there under the name
 * IAddOptions.SaciConfigFile gives, and GetSaciServerConfig reports whether that file exists and
 * which SaciEndPoint it holds. The endpoint of each operation is the configured endpoint followed
 * by the operation path from IAddOptions. Each test builds its SaciService through Saci after
 * writing any file.
 */
using Britevex.Analiza.App.Application.Interop;
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.Tests.Support;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Britevex.Analiza.Tests.Add;

public class SaciServiceTests : IClassFixture<AppContainerFixture>, IDisposable
{
    /// <summary>
    /// Returns the same folder for any key path and name, so whatever lookup SaciService makes
    /// lands in the temp directory.
    /// </summary>
    private sealed class DirectorioBase(string path) : IRegistryService
    {
        public string GetValue(string keyPath, string keyName) => path;
        public string GetDirectorioBasePath() => path;
    }

    private readonly AppContainerFixture _fixture;
    private readonly IAddOptions _addOptions;
    private readonly string _dir = Directory.CreateTempSubdirectory("saci-").FullName;

    public SaciServiceTests(AppContainerFixture fixture)
    {
        _fixture = fixture;
        _addOptions = fixture.Services.GetRequiredService<IAddOptions>();
    }

    public void Dispose() => Directory.Delete(_dir, true);

    private SaciService Saci() =>
        new(_addOptions, new DirectorioBase(_dir), _fixture.Services.GetRequiredService<ILogger<SaciService>>());

    /// <summary>
    /// The add elements are passed as raw XML and wrapped in SaciClientSection inside
    /// configuration.
    /// </summary>
    private void WriteConfig(string adds) => File.WriteAllText(Path.Combine(_dir, _addOptions.SaciConfigFile),
        $"<?xml version=\"1.0\"?><configuration><SaciClientSection>{adds}</SaciClientSection></configuration>");

    [Fact]
    public void ConfigWithSaciEndPoint_GivesEndpointsOfEachOperation()
    {
        // An unrelated key comes first, so the endpoint must be found by key, not by position.
        WriteConfig("<add key=\"Otro\" value=\"x\"/><add key=\"SaciEndPoint\" value=\"http://127.0.0.1:9080\"/>");
        var saci = Saci();

        var config = saci.GetSaciServerConfig();

        Assert.True(config.SaciExists);
        Assert.Equal("http://127.0.0.1:9080", config.EndPoint);
        Assert.Equal("http://127.0.0.1:9080" + _addOptions.DocumentsOperation, saci.GetDocumentsEnpoint());
        Assert.Equal("http://127.0.0.1:9080" + _addOptions.StorageDigitalOperation, saci.GetStorageDigitalEnpoint());
    }

    [Fact]
    public void ConfigWithoutSaciEndPoint_ExistsWithoutEndpoint()
    {
        WriteConfig("<add key=\"Otro\" value=\"x\"/>");

        var config = Saci().GetSaciServerConfig();

        // A file without the SaciEndPoint key still counts as existing; only the endpoint is null.
        Assert.True(config.SaciExists);
        Assert.Null(config.EndPoint);
    }

    [Fact]
    public void NoConfigFile_SaciDoesNotExist()
    {
        // No file is written here, so SaciExists is false and EndPoint null.
        var config = Saci().GetSaciServerConfig();

        Assert.False(config.SaciExists);
        Assert.Null(config.EndPoint);
    }
}

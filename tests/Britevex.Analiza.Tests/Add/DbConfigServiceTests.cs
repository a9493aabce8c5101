/*
 * Writes a properties file under a unique temp name, sets its path on the IAddOptions from the
 * fixture's root provider, then opens a new scope and asks IDbConfigService for the connection
 * string of a given database. The path is set before the scope is created, so the service resolved
 * there reads this file; Dispose deletes it.
 */
using Britevex.Analiza.App.Domain.Abstractions;
using Britevex.Analiza.Tests.Support;
using Microsoft.Extensions.DependencyInjection;

namespace Britevex.Analiza.Tests.Add;

/// <summary>The ADD SQL Server connection string from the ADD properties file (plain password only).</summary>
public class DbConfigServiceTests : IClassFixture<AppContainerFixture>, IDisposable
{
    private readonly AppContainerFixture _app;
    private readonly string _archivo = Path.Combine(Path.GetTempPath(), $"ServerBritevex-{Guid.NewGuid():N}.properties");

    public DbConfigServiceTests(AppContainerFixture app) => _app = app;

    public void Dispose() => File.Delete(_archivo);

    [Fact]
    public void PropertiesFile_WithPlainPassword_GivesTheConnectionStringOfTheDatabase()
    {
        File.WriteAllLines(_archivo,
        [
            "#Propiedades del servidor",
            "user.direccionIPBD=127.0.0.1",
            "user.instancia=COMPAC",
            "user.puerto=1433",
            "user.nombre=sa",
            "user.password=Secreta1",
            "user.password.clave=false"
        ]);
        _app.Services.GetRequiredService<IAddOptions>().ServerBritevexPropsFile = _archivo;
        using var scope = _app.Services.CreateScope();

        var cadena = scope.ServiceProvider.GetRequiredService<IDbConfigService>().GetConnectionString("DB_EMPRESA_UNO");

        // Server joins the address and instance with a backslash, the port line does not appear,
        // the database comes from the argument, and with user.password.clave=false the password is
        // used as written.
        Assert.Equal(@"Server=127.0.0.1\COMPAC;Database=DB_EMPRESA_UNO;User Id=sa;Password=Secreta1;", cadena);
    }
}

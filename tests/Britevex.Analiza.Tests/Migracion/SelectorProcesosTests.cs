/*
 * Checks SelectorProcesos.AMatar, which picks from a list of seen processes the ones to end. The
 * choice depends on whether an MSI install folder is known, on a Velopack folder that is always
 * excluded, and on a known executable name used when no MSI folder is given.
 */
using Britevex.Analiza.Migracion;

namespace Britevex.Analiza.Tests.Migracion;

public class SelectorProcesosTests
{
    /// <summary>
    /// All paths sit under a folder in the system temporary path, and no process or file is created
    /// there.
    /// </summary>
    private static readonly string Raiz = Path.Combine(Path.GetTempPath(), "Programas");
    private static readonly string CarpetaMsi = Path.Combine(Raiz, "Analiza");
    private static readonly string CarpetaVelopack = Path.Combine(Raiz, "Analiza", "Velopack");

    [Theory]
    [InlineData(true, "Analiza/herramienta.exe", true)]                  // dentro de la carpeta MSI
    [InlineData(true, "Analiza/Velopack/Britevex.Analiza.App.exe", false)] // Velopack: nunca, aun dentro del MSI
    [InlineData(true, "AnalizaX/Britevex.Analiza.App.exe", false)]       // carpeta hermana con el mismo prefijo
    [InlineData(false, "Otra/britevex.analiza.app.exe", true)]           // sin carpeta MSI: por nombre conocido
    [InlineData(false, "Otra/herramienta.exe", false)]                   // sin carpeta MSI: nombre ajeno
    [InlineData(false, "Analiza/Velopack/Britevex.Analiza.App.exe", false)]
    public void AMatar_AppliesFolderAndNameRules(bool msiConocida, string rutaRelativa, bool seElige)
    {
        // The relative path uses forward slashes and is split and rejoined, so it matches the
        // platform's separator on any system.
        var proceso = new ProcesoVisto { Pid = 10, Ruta = Path.Combine(Raiz, Path.Combine(rutaRelativa.Split('/'))) };

        // Each case also passes a null entry and a process with a blank path. Only pid 10 may ever
        // come back, so these two must always be dropped.
        var elegidos = SelectorProcesos.AMatar(new[] { proceso, null, new ProcesoVisto { Pid = 11, Ruta = " " } },
            msiConocida ? CarpetaMsi + Path.DirectorySeparatorChar : null, CarpetaVelopack);

        Assert.Equal(seElige ? new[] { 10 } : Array.Empty<int>(), elegidos.Select(p => p.Pid));
    }

    [Fact]
    public void AMatar_NullList_GivesEmptyList()
    {
        // A null list gives an empty result, not an exception.
        Assert.Empty(SelectorProcesos.AMatar(null, CarpetaMsi, CarpetaVelopack));
    }
}

/*
 * Chooses, from a caller-supplied list of process id and path pairs, which processes to close.
 * AMatar chains filters over that list, using EstaDentroDe for folder containment and
 * EsNombreConocido as the fallback when the installation folder is unknown; nothing here
 * enumerates or stops processes itself.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Britevex.Analiza.Migracion
{
    /// <summary>
    /// Representa un proceso visto en una enumeración externa: su <see cref="Pid"/> y la
    /// <see cref="Ruta"/> del ejecutable.
    /// </summary>
    public sealed class ProcesoVisto
    {
        public int Pid { get; set; }
        public string Ruta { get; set; }
    }

    /// <summary>
    /// Filtramos qué procesos deben irse antes de reemplazar los ficheros.
    /// <list type="bullet">
    ///   <item><description>Los que están dentro de la carpeta de Velopack: <b>nunca</b>.</description></item>
    ///   <item><description>Los que están dentro de la carpeta de la instalación MSI: sí.</description></item>
    /// </list>
    /// Si no conocemos la carpeta de la instalación MSI, solo elegimos procesos cuyo nombre es el de
    /// los nuestros; así no le toca nunca el PID a un proceso ajeno.
    /// </summary>
    public static class SelectorProcesos
    {
        private static readonly string[] NombresConocidos =
        {
            "LORLEREL i® Anticipa Connect.exe",
            "Britevex.Analiza.App.exe"
        };

        public static List<ProcesoVisto> AMatar(
            IEnumerable<ProcesoVisto> procesos, string rutaInstalacionMsi, string rutaVelopack)
        {
            // A null list yields an empty list rather than an exception.
            if (procesos == null) return new List<ProcesoVisto>();

            // Filter order matters: the null-safe path check drops null entries before later
            // lambdas dereference p.Ruta, and the updater exclusion runs first, so an updater
            // folder nested inside the installation folder is still spared.
            return procesos.Where(p => !string.IsNullOrWhiteSpace(p?.Ruta))      // necesitamos la ruta
                           .Where(p => !EstaDentroDe(p.Ruta, rutaVelopack))       // Velopack: nunca
                           .Where(p => !string.IsNullOrWhiteSpace(rutaInstalacionMsi)
                                       ? EstaDentroDe(p.Ruta, rutaInstalacionMsi)
                                       : EsNombreConocido(p.Ruta))              // no conocemos la carpeta:
                           .ToList();                                           // solo los nuestros por nombre
        }

        private static bool EsNombreConocido(string ruta)
        {
            string archivo;
            // Invalid path characters make GetFileName throw ArgumentException, and such a path is
            // treated as not one of ours.
            try { archivo = Path.GetFileName(ruta); }
            catch (ArgumentException) { return false; }
            return NombresConocidos.Any(n => string.Equals(archivo, n, StringComparison.OrdinalIgnoreCase));
        }

        private static bool EstaDentroDe(string ruta, string carpeta)
        {
            // A blank folder contains nothing, so a missing updater path excludes no process.
            if (string.IsNullOrWhiteSpace(carpeta)) return false;
            // Appending one separator stops prefix matches on sibling folders: both C:\App and
            // C:\App\ become C:\App\, so C:\AppX\a.exe is not inside it.
            string c = carpeta.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                       + Path.DirectorySeparatorChar;
            return ruta.StartsWith(c, StringComparison.OrdinalIgnoreCase);
        }
    }
}

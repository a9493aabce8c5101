/*
 * Sorts a sync start date into the current month, the previous month or a named older month, and
 * sets the period's end date, all measured against DateTime.Now.
 */
using System;

namespace Britevex.Analiza.App.Domain.Models;

public class SincronizacionPeriodo
{
    public string Periodo { get; set; } = null!;
    public DateTime Inicio { get; set; }
    public DateTime Fin { get; set; }
    public bool EsActual => Periodo == "Actual";
    public bool EsAnterior => Periodo == "Anterior";

    public SincronizacionPeriodo(DateTime inicio)
    {
        var mesActual = DateTime.Now.Month;
        var anioActual = DateTime.Now.Year;
        var mesAnterior = new DateTime(anioActual, mesActual, 1).AddMonths(-1);

        if (inicio.Year == anioActual && inicio.Month == mesActual)
        {
            Periodo = "Actual";
            Inicio = inicio;
            // Ends one day after now and keeps the time of day, so the range reaches past today.
            Fin = DateTime.Now.AddDays(1);
        }
        else if (inicio.Year == mesAnterior.Year && inicio.Month == mesAnterior.Month)
        {
            Periodo = "Anterior";
            Inicio = inicio;
            // Last day of the previous month at midnight; the older-month branch below works out
            // its own end the same way.
            Fin = new DateTime(anioActual, mesActual, 1).AddDays(-1);
        }
        else
        {
            // The month name follows the current culture, so the label text depends on the
            // machine's locale.
            Periodo = $"{inicio.ToString("MMMM")} {inicio.Year}";
            Inicio = inicio;
            Fin = new DateTime(inicio.Year, inicio.Month, 1).AddMonths(1).AddDays(-1);
        }
    }
}

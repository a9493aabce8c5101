/*
 * Creates the SincronizacionSummary SQLite view with raw SQL, and Down drops it. The Totales step
 * joins each Sincronizaciones row to its SincronizacionDetalles rows. It sums the counters
 * Ingresos, Egresos, Pagos and Nominas into 32 columns, split by Sistema ('ADD' or 'DATALAKE'),
 * EsEmitido and EsVigente. The outer SELECT keeps all of those columns and adds 16 Dif columns.
 * Each Dif is the absolute difference between the DATALAKE and ADD sums of the same slot. The view
 * reads tables that InitialCreate builds, and this migration's id sorts after that one's, so those
 * tables exist first.
 */
using Britevex.Analiza.App.Data;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Britevex.Analiza.App.Data.Migrations
{
    /// <summary>
    /// One row per sincronización: the ADD and DATALAKE counters of its detalles by type,
    /// emitido/recibido and vigente/cancelado, and the difference between both systems.
    /// </summary>
    [DbContext(typeof(BritevexAnalizaDbContext))]
    [Migration("20250109000001_CreateSincronizacionSummaryView")]
    public class CreateSincronizacionSummaryView : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // LEFT JOIN keeps a sincronización that has no detalles; its det columns are NULL,
            // every CASE takes ELSE 0, so each sum and each Dif is 0 rather than NULL. A detalle
            // whose Sistema is neither 'ADD' nor 'DATALAKE' adds to no column. Detalles in the
            // same slot add up. The booleans are stored as INTEGER, hence the tests against 1 and
            // 0. Example: an ADD detalle and a DATALAKE detalle, both emitido and vigente with
            // Ingresos 10 and 7, give AddIngresosEmitidos 10, DatalakeIngresosEmitidos 7 and
            // DifIngresosEmitidos ABS(7 - 10) = 3. ABS drops which system had more.
            migrationBuilder.Sql(@"
                CREATE VIEW SincronizacionSummary AS
                WITH Totales AS (
                    SELECT
                        s.Id AS SincronizacionId,
                        s.CompanyGuid,
                        s.Month,
                        s.Year,
                        s.CreateAt,
                        SUM(CASE WHEN det.Sistema = 'ADD' AND det.EsEmitido = 1 AND det.EsVigente = 1 THEN det.Ingresos ELSE 0 END) AS AddIngresosEmitidos,
                        SUM(CASE WHEN det.Sistema = 'ADD' AND det.EsEmitido = 0 AND det.EsVigente = 1 THEN det.Ingresos ELSE 0 END) AS AddIngresosRecibidos,
                        SUM(CASE WHEN det.Sistema = 'ADD' AND det.EsEmitido = 1 AND det.EsVigente = 0 THEN det.Ingresos ELSE 0 END) AS AddIngresosCanceladosEmitidos,
                        SUM(CASE WHEN det.Sistema = 'ADD' AND det.EsEmitido = 0 AND det.EsVigente = 0 THEN det.Ingresos ELSE 0 END) AS AddIngresosCanceladosRecibidos,
                        SUM(CASE WHEN det.Sistema = 'ADD' AND det.EsEmitido = 1 AND det.EsVigente = 1 THEN det.Egresos ELSE 0 END) AS AddEgresosEmitidos,
                        SUM(CASE WHEN det.Sistema = 'ADD' AND det.EsEmitido = 0 AND det.EsVigente = 1 THEN det.Egresos ELSE 0 END) AS AddEgresosRecibidos,
                        SUM(CASE WHEN det.Sistema = 'ADD' AND det.EsEmitido = 1 AND det.EsVigente = 0 THEN det.Egresos ELSE 0 END) AS AddEgresosCanceladosEmitidos,
                        SUM(CASE WHEN det.Sistema = 'ADD' AND det.EsEmitido = 0 AND det.EsVigente = 0 THEN det.Egresos ELSE 0 END) AS AddEgresosCanceladosRecibidos,
                        SUM(CASE WHEN det.Sistema = 'ADD' AND det.EsEmitido = 1 AND det.EsVigente = 1 THEN det.Pagos ELSE 0 END) AS AddPagosEmitidos,
                        SUM(CASE WHEN det.Sistema = 'ADD' AND det.EsEmitido = 0 AND det.EsVigente = 1 THEN det.Pagos ELSE 0 END) AS AddPagosRecibidos,
                        SUM(CASE WHEN det.Sistema = 'ADD' AND det.EsEmitido = 1 AND det.EsVigente = 0 THEN det.Pagos ELSE 0 END) AS AddPagosCanceladosEmitidos,
                        SUM(CASE WHEN det.Sistema = 'ADD' AND det.EsEmitido = 0 AND det.EsVigente = 0 THEN det.Pagos ELSE 0 END) AS AddPagosCanceladosRecibidos,
                        SUM(CASE WHEN det.Sistema = 'ADD' AND det.EsEmitido = 1 AND det.EsVigente = 1 THEN det.Nominas ELSE 0 END) AS AddNominasEmitidos,
                        SUM(CASE WHEN det.Sistema = 'ADD' AND det.EsEmitido = 0 AND det.EsVigente = 1 THEN det.Nominas ELSE 0 END) AS AddNominasRecibidos,
                        SUM(CASE WHEN det.Sistema = 'ADD' AND det.EsEmitido = 1 AND det.EsVigente = 0 THEN det.Nominas ELSE 0 END) AS AddNominasCanceladosEmitidos,
                        SUM(CASE WHEN det.Sistema = 'ADD' AND det.EsEmitido = 0 AND det.EsVigente = 0 THEN det.Nominas ELSE 0 END) AS AddNominasCanceladosRecibidos,
                        SUM(CASE WHEN det.Sistema = 'DATALAKE' AND det.EsEmitido = 1 AND det.EsVigente = 1 THEN det.Ingresos ELSE 0 END) AS DatalakeIngresosEmitidos,
                        SUM(CASE WHEN det.Sistema = 'DATALAKE' AND det.EsEmitido = 0 AND det.EsVigente = 1 THEN det.Ingresos ELSE 0 END) AS DatalakeIngresosRecibidos,
                        SUM(CASE WHEN det.Sistema = 'DATALAKE' AND det.EsEmitido = 1 AND det.EsVigente = 0 THEN det.Ingresos ELSE 0 END) AS DatalakeIngresosCanceladosEmitidos,
                        SUM(CASE WHEN det.Sistema = 'DATALAKE' AND det.EsEmitido = 0 AND det.EsVigente = 0 THEN det.Ingresos ELSE 0 END) AS DatalakeIngresosCanceladosRecibidos,
                        SUM(CASE WHEN det.Sistema = 'DATALAKE' AND det.EsEmitido = 1 AND det.EsVigente = 1 THEN det.Egresos ELSE 0 END) AS DatalakeEgresosEmitidos,
                        SUM(CASE WHEN det.Sistema = 'DATALAKE' AND det.EsEmitido = 0 AND det.EsVigente = 1 THEN det.Egresos ELSE 0 END) AS DatalakeEgresosRecibidos,
                        SUM(CASE WHEN det.Sistema = 'DATALAKE' AND det.EsEmitido = 1 AND det.EsVigente = 0 THEN det.Egresos ELSE 0 END) AS DatalakeEgresosCanceladosEmitidos,
                        SUM(CASE WHEN det.Sistema = 'DATALAKE' AND det.EsEmitido = 0 AND det.EsVigente = 0 THEN det.Egresos ELSE 0 END) AS DatalakeEgresosCanceladosRecibidos,
                        SUM(CASE WHEN det.Sistema = 'DATALAKE' AND det.EsEmitido = 1 AND det.EsVigente = 1 THEN det.Pagos ELSE 0 END) AS DatalakePagosEmitidos,
                        SUM(CASE WHEN det.Sistema = 'DATALAKE' AND det.EsEmitido = 0 AND det.EsVigente = 1 THEN det.Pagos ELSE 0 END) AS DatalakePagosRecibidos,
                        SUM(CASE WHEN det.Sistema = 'DATALAKE' AND det.EsEmitido = 1 AND det.EsVigente = 0 THEN det.Pagos ELSE 0 END) AS DatalakePagosCanceladosEmitidos,
                        SUM(CASE WHEN det.Sistema = 'DATALAKE' AND det.EsEmitido = 0 AND det.EsVigente = 0 THEN det.Pagos ELSE 0 END) AS DatalakePagosCanceladosRecibidos,
                        SUM(CASE WHEN det.Sistema = 'DATALAKE' AND det.EsEmitido = 1 AND det.EsVigente = 1 THEN det.Nominas ELSE 0 END) AS DatalakeNominasEmitidos,
                        SUM(CASE WHEN det.Sistema = 'DATALAKE' AND det.EsEmitido = 0 AND det.EsVigente = 1 THEN det.Nominas ELSE 0 END) AS DatalakeNominasRecibidos,
                        SUM(CASE WHEN det.Sistema = 'DATALAKE' AND det.EsEmitido = 1 AND det.EsVigente = 0 THEN det.Nominas ELSE 0 END) AS DatalakeNominasCanceladosEmitidos,
                        SUM(CASE WHEN det.Sistema = 'DATALAKE' AND det.EsEmitido = 0 AND det.EsVigente = 0 THEN det.Nominas ELSE 0 END) AS DatalakeNominasCanceladosRecibidos
                    FROM Sincronizaciones s
                    LEFT JOIN SincronizacionDetalles det ON det.SincronizacionId = s.Id
                    GROUP BY s.Id, s.CompanyGuid, s.Month, s.Year, s.CreateAt
                )
                SELECT
                    *,
                    ABS(DatalakeIngresosEmitidos - AddIngresosEmitidos) AS DifIngresosEmitidos,
                    ABS(DatalakeIngresosRecibidos - AddIngresosRecibidos) AS DifIngresosRecibidos,
                    ABS(DatalakeIngresosCanceladosEmitidos - AddIngresosCanceladosEmitidos) AS DifIngresosCanceladosEmitidos,
                    ABS(DatalakeIngresosCanceladosRecibidos - AddIngresosCanceladosRecibidos) AS DifIngresosCanceladosRecibidos,
                    ABS(DatalakeEgresosEmitidos - AddEgresosEmitidos) AS DifEgresosEmitidos,
                    ABS(DatalakeEgresosRecibidos - AddEgresosRecibidos) AS DifEgresosRecibidos,
                    ABS(DatalakeEgresosCanceladosEmitidos - AddEgresosCanceladosEmitidos) AS DifEgresosCanceladosEmitidos,
                    ABS(DatalakeEgresosCanceladosRecibidos - AddEgresosCanceladosRecibidos) AS DifEgresosCanceladosRecibidos,
                    ABS(DatalakePagosEmitidos - AddPagosEmitidos) AS DifPagosEmitidos,
                    ABS(DatalakePagosRecibidos - AddPagosRecibidos) AS DifPagosRecibidos,
                    ABS(DatalakePagosCanceladosEmitidos - AddPagosCanceladosEmitidos) AS DifPagosCanceladosEmitidos,
                    ABS(DatalakePagosCanceladosRecibidos - AddPagosCanceladosRecibidos) AS DifPagosCanceladosRecibidos,
                    ABS(DatalakeNominasEmitidos - AddNominasEmitidos) AS DifNominasEmitidos,
                    ABS(DatalakeNominasRecibidos - AddNominasRecibidos) AS DifNominasRecibidos,
                    ABS(DatalakeNominasCanceladosEmitidos - AddNominasCanceladosEmitidos) AS DifNominasCanceladosEmitidos,
                    ABS(DatalakeNominasCanceladosRecibidos - AddNominasCanceladosRecibidos) AS DifNominasCanceladosRecibidos
                FROM Totales
            ");
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Only the view is dropped; the tables and their rows stay. Without IF EXISTS this
            // statement fails when the view is absent.
            migrationBuilder.Sql(@"
                DROP VIEW SincronizacionSummary
            ");
        }
    }
}

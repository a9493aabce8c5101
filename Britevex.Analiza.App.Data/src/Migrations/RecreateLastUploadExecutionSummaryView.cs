using Britevex.Analiza.App.Data;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

#nullable disable

namespace Britevex.Analiza.App.Data.Migrations
{
    /// <summary>
    /// Recreates LastUploadExecutionSummary so that the batch's date is its latest EndAt and the common error its
    /// first error message: the view of CreateLastUploadExecutionSummaryView took both from any one status group.
    /// </summary>
    [DbContext(typeof(BritevexAnalizaDbContext))]
    [Migration("20261218120000_RecreateLastUploadExecutionSummaryView")]
    public class RecreateLastUploadExecutionSummaryView : Migration
    {
        /// <inheritdoc />
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql("DROP VIEW LastUploadExecutionSummary");
            migrationBuilder.Sql(CreateView(fechaCarga: "MAX(EndAtGroup)", errorComun: "MIN(ErrorMessage)"));
        }

        /// <inheritdoc />
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.Sql("DROP VIEW LastUploadExecutionSummary");
            migrationBuilder.Sql(CreateView(fechaCarga: "EndAtGroup", errorComun: "ErrorMessage"));
        }

        /// <summary>
        /// The view as CreateLastUploadExecutionSummaryView writes it, with the batch's date (also its order) and
        /// common error given.
        /// </summary>
        private static string CreateView(string fechaCarga, string errorComun) => $@"
               CREATE VIEW LastUploadExecutionSummary as 
                   WITH GroupedData AS (
                       SELECT
                           Status,
                           MAX(strftime('%Y-%m-%d %H:%M', EndAt)) AS EndAtGroup,
                           BatchId,
                           COUNT(*) AS FileCount,
                           min(ErrorMessage) as ErrorMessage
                       FROM
                           main.Archivos
                       GROUP BY
                           Status,
                           BatchId
                   )
                   SELECT
                       BatchId,
                       {fechaCarga} as FechaCarga,
                       SUM(CASE WHEN Status = 'Listo' THEN FileCount ELSE 0 END) AS Listo,
                       SUM(CASE WHEN Status = 'Erroneo' THEN FileCount ELSE 0 END) AS Erroneo,
                       SUM(CASE WHEN Status <> 'Listo' AND Status <> 'Erroneo' THEN FileCount ELSE 0 END  ) As OtroEstatus,
                       SUM(FileCount) as Totales,
                       {errorComun} as ErrorComun
                   FROM
                       GroupedData
                   GROUP BY
                       BatchId
                   ORDER BY
                       {fechaCarga} desc
                   LIMIT 1;
            ";
    }
}

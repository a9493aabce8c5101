/*
 * One tfdUuid change read by the CfdiUuidSync sweep; ClFecha is the position it leaves the cursor at.
 */
namespace Britevex.Analiza.App.Domain.Datalake;

public class CfdiUuidSyncData
{
    public string TfdUuid { get; set; }
    public DateTime ClFecha { get; set; }
}

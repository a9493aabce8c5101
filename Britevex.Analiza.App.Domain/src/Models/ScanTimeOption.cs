/*
 * A plain key and value string pair with no behaviour.
 */
namespace Britevex.Analiza.App.Domain.Models;

public class ScanTimeOption {
    public string? Key {get;set;}
    public string? Value {get;set;}
}

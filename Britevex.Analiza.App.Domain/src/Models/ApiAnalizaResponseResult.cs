/*
 * Common outcome fields for API results: success flag, message, code and detail.
 */
namespace Britevex.Analiza.App.Domain.Models;

public class ApiAnalizaResponseResult {
    public bool Success {get;set;}
    
    public string? Message {get;set;}
    public string? Code {get;set;}
    
    public string? Detail {get;set;}
}

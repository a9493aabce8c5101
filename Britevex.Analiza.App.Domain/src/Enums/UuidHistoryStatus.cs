/*
 * Outcome of one difference reported to a portal sync job; the name is sent as the status text.
 */
namespace Britevex.Analiza.App.Domain.Enums;

public enum UuidHistoryStatus
{
    PENDING,
    SUCCESS,
    FAILED
}

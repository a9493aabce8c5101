/*
 * Severity categories for events; each member carries a Description attribute with a readable
 * name.
 */
using System.ComponentModel;

namespace Britevex.GarbeDor.EvtBus
{
    public enum EventType
    {
        [Description("Information")]
        Information,
        [Description("Error")]
        Error,
        [Description("Debug")]
        Debug, 
        [Description("Warning")]
        Warning
    }
}

/*
 * Shapes a JSON body holding an item count and a list of four-string entries. With no name
 * attributes, the JSON names follow the property names exactly as written.
 */
using System.Collections.Generic;

namespace Britevex.Analiza.App.Application.Interop;

public class DocumentSearchResponse
{
    public int totalItems { get; set; }
    public List<DocumentData> data { get; set; }
}

public class DocumentData
{
    public string guiddocument { get; set; }

    public string uuid { get; set; }

    public string metadataestatusapp { get; set; }

    public string canceldate { get; set; }
}

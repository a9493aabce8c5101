/*
 * Event types for the file-processing pipeline: a bare end-of-processing signal, two events that
 * each carry a file's metadata DTO and a description, and an EventArgs that bundles status,
 * progress, message and detail for progress updates.
 */
using Britevex.Analiza.App.Domain.Dtos;
using Britevex.Analiza.App.Domain.Enumerations;
using Britevex.GarbeDor.EvtBus;

namespace Britevex.Analiza.App.Application.Events;

public class EndProcessingFileEvent : BaseEvent
{
    public EndProcessingFileEvent() { }
}

public class MetadataFileEvent : BaseEvent
{
    public MetadataFileEvent(
        DtoMetadataFile metadataFile,
        string description)
    {
        MetadataFile = metadataFile;
        // Description is assigned here but not declared in this class, so it comes from BaseEvent.
        Description = description;
    }

    public DtoMetadataFile MetadataFile { get; set; }
}

public class ProcessingFileEventArgs : EventArgs
{
    public ProcessingFileStatus Status { get; set; }
    public decimal Progress { get; set; }
    public string Message { get; set; }
    public string Detail { get; set; }

    /// <summary>
    /// All four values are stored as given; nothing checks the progress range or null strings.
    /// </summary>
    public ProcessingFileEventArgs(ProcessingFileStatus status, decimal progress, string message, string detail)
    {
        Status = status;
        Progress = progress;
        Message = message;
        Detail = detail;
    }
}

public class ProcessingFileEvent : BaseEvent
{
    public ProcessingFileEvent(
        DtoMetadataFile metadataFile,
        string description)
    {
        MetadataFile = metadataFile;
        Description = description;
    }

    public DtoMetadataFile MetadataFile { get; set; }
}

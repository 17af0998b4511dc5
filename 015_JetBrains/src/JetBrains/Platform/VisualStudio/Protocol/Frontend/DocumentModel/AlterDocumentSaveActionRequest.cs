/*
 * A request to save the document with the given id. It carries nothing else, and its ToString is
 * just "Save".
 */
using JetBrains.Application.Alter;
using JetBrains.DocumentModel;
using JetBrains.Rd.Reflection;
using JetBrains.Util.Interop;
namespace JetBrains.Platform.VisualStudio.Protocol.Frontend.DocumentModel
{
  [RdScalar]
  public class AlterDocumentSaveActionRequest : IAlterRequest
  {
    public AlterDocumentSaveActionRequest(RunningDocumentId documentId)
    {
      DocumentId = documentId;
    }
    
    public RunningDocumentId DocumentId { get; }

    public override string ToString() => "Save";
  }
}

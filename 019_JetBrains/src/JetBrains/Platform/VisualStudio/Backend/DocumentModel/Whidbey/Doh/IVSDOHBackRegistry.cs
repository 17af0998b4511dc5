// The registry of the backend's stores of documents in the IDE's text buffers, by the documents' ids.
using JetBrains.DocumentModel;

namespace JetBrains.Platform.VisualStudio.Backend.DocumentModel.Whidbey.Doh
{
  public interface IVSDOHBackRegistry
  {
    bool TryGetHandler(RunningDocumentId documentId, out IVsDocumentOperationsHandlerWhidbey handler);

    IVsDocumentOperationsHandlerWhidbey GetHandler(RunningDocumentId documentId);
  }
}

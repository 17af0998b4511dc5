using System;
using System.Collections.Generic;
using System.Threading;
using JetBrains.Annotations;
using JetBrains.DocumentModel;
using JetBrains.Platform.VisualStudio.Protocol.Common.PeekSessions;
using JetBrains.Platform.VisualStudio.Protocol.Env;
using JetBrains.Rd.Reflection;

namespace JetBrains.Platform.VisualStudio.Protocol.Backend.ProjectDocuments.PeekSessions
{
  [RdRpc]
  [BackendSolutionComponentInterface]
  public interface IPeekSessionsFrontToBackInterop
  {
    IList<PeekableItemInfo> AugmentPeekSession(PeekSessionId sessionId, string predefinedPeekDefinitionRelationshipName, RunningDocumentId documentId, int? documentOffset);
    IList<DocumentPeekResult> FindResults(PeekSessionId sessionId, PeekableItemId peekableItemId, CancellationToken cancellationToken);

    /// <summary>
    /// The result may be null, as annotated, and the offset may be left out.
    /// </summary>
    [CanBeNull]
    Uri TryGetTodoUri(PeekSessionId sessionId, RunningDocumentId documentId, int? documentOffset);
  }
}

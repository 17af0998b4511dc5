/*
 * Declares the calls the back end makes on the front end for one running document, each keyed by
 * RunningDocumentId. They cover reading its moniker, its text with the encoding, and whether it
 * has read-only regions, replacing a text range, and clearing pending stream changes.
 */
using JetBrains.Annotations;
using JetBrains.Application.Threading;
using JetBrains.Collections;
using JetBrains.Collections.Viewable;
using JetBrains.DocumentModel;
using JetBrains.Lifetimes;
using JetBrains.ProjectModel;
using JetBrains.ProjectModel.Properties;
using JetBrains.ProjectModel.Properties.CSharp;
using JetBrains.Util;
using JetBrains.Util.Collections;
using JetBrains.Util.DataStructures;
using JetBrains.Util.Logging;
using JetBrains.Util.Media;
using Codingea = System.Text.Encoding;

namespace JetBrains.Platform.VisualStudio.Protocol.BackToFront.DocumentModel
{
#pragma warning disable 67
  public interface IVSDOHBackToFront
  {
    void ClearPendingStreamChanges(JetBrains.DocumentModel.RunningDocumentId documentId);
    string GetMoniker(RunningDocumentId documentId);
    /// <summary>
    /// The document's encoding comes back through the out parameter, typed by the Codingea alias
    /// for System.Text.Encoding, beside the returned text.
    /// </summary>
    string GetText(RunningDocumentId documentId, out Codingea encoding);
    bool ContainsReadOnlyRegions(RunningDocumentId documentId);
    /// <summary>
    /// changeOldExtent is passed with in, so the implementer gets a read-only reference to the
    /// range that changeNewText replaces.
    /// </summary>
    void ReplaceText(RunningDocumentId documentId, in TextRange changeOldExtent, string changeNewText);
  }
}

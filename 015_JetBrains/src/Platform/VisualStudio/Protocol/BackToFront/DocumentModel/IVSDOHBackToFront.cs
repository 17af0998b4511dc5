/*
 * Contract keyed by RunningDocumentId. It covers reading a document's moniker and its text with
 * encoding, checking for read-only regions, replacing a text range, and clearing pending stream
 * changes.
 */
using System.Text;
using JetBrains.DocumentModel;
using JetBrains.Util;

namespace Platform.VisualStudio.Protocol.BackToFront.DocumentModel
{
  public interface IVSDOHBackToFront
  {
    void ClearPendingStreamChanges(RunningDocumentId documentId);
    string GetMoniker(RunningDocumentId documentId);
    string GetText(RunningDocumentId documentId, out Encoding encoding);
    bool ContainsReadOnlyRegions(RunningDocumentId documentId);
    void ReplaceText(RunningDocumentId documentId, in TextRange changeOldExtent, string changeNewText);
  }
}

// Stand-in for the platform's store of a document's text (a file, a text buffer, a text in memory): the document hands
// its edits to it, and it applies them back to the document.
using System.Text;

namespace JetBrains.DocumentModel
{
  public interface IDocumentOperationsHandler
  {
    /// <summary>What the store is named by (its file, say).</summary>
    string Moniker { get; }

    bool ContainsReadOnlyRegions();

    /// <summary>The text of the store, with its encoding (null when not known).</summary>
    string GetText(out Encoding encoding);

    void ApplyChange(DocumentChange change);
  }
}
